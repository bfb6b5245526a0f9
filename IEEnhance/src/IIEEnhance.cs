/*
 * Declares a dual COM interface, callable through IDispatch with fixed dispatch IDs 1 to 5, that
 * exposes notification, counter and process-ID members.
 */
using System;
using System.Runtime.InteropServices;

namespace IEEnhance {

  [ComVisible(true)]
  [Guid("6B7D4761-B083-4F75-9993-6851DD2ADDF0")]
  [InterfaceType(ComInterfaceType.InterfaceIsDual)]
  public interface IIEEnhance {
    [DispId(1)]
    void AnnounceNotification();
    [DispId(2)]
    void Increment();
    [DispId(3)]
    void Decrement();
    [DispId(4)]
    int MonitorProcessID { get; set; }
    [DispId(5)]
    int RefCount { get; }
  }
}
