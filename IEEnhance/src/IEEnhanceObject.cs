using System.Runtime.InteropServices;
using System.Threading;

namespace IEEnhance
{
	// the object that the IE add-on gets from Window-Eyes' shared objects
	[ComVisible( true )]
	[ClassInterface( ClassInterfaceType.None )]
	public class IEEnhanceObject : IIEEnhance
	{
		/// <summary>
		/// Changed only through Interlocked so concurrent calls do not lose counts.
		/// </summary>
		private int refCount = 0;

		public void AnnounceNotification()
		{
			General.AnnounceNotification();
		}

		// each instance of the IE add-on counts itself in and out
		public void Increment()
		{
			Interlocked.Increment( ref refCount );
		}

		public void Decrement()
		{
			Interlocked.Decrement( ref refCount );
		}

		public int MonitorProcessID { get; set; }

		public int RefCount
		{
			get { return refCount; }
		}
	}
}
