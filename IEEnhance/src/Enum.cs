/*
 * Nests an enum of the two spelling-error navigation directions.
 */
namespace IEEnhance
{
	public class Enum
	{
		public enum SpellingErrorNavigationDirection
		{
			next,
			previous
		}
	}
}
