/*
 * Delegate type for a handler that receives a spelling-error navigation direction.
 */
namespace IEEnhance
{
  public delegate void MoveToSpellingErrorDelegate(Enum.SpellingErrorNavigationDirection dir);
}
