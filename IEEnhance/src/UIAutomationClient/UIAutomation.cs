/*
 * Declares local COM interop definitions for the UI Automation client API: element search and tree
 * walking, text patterns and ranges, selection state, event handler callbacks and the enums they
 * take. The TypeIdentifier attributes let the runtime match these declarations to equivalent
 * interop types by GUID and name, so they are treated as the same types. Elements lead to patterns
 * through GetCurrentPattern, a text pattern leads to text ranges through its selection or document
 * range, and a tree walker moves between elements.
 */
using System;
using System.Runtime.InteropServices;

namespace UIAutomationClient {
  [ComImport]
  [Guid("B32A92B5-BC25-4078-9C08-D7EE95C48E03")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [TypeIdentifier]
  public interface IUIAutomationCacheRequest {
    void AddProperty([In] int propertyId);
  }

  /// <summary>
  /// IUnknown-based interfaces are called through vtable slots in declaration order, so reordering
  /// members changes which native method runs.
  /// </summary>
  [ComImport]
  [Guid("D22108AA-8AC5-49A5-837B-37BBB3D7591E")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [TypeIdentifier]
  public interface IUIAutomationElement {
    [return: MarshalAs(UnmanagedType.Interface)]
    IUIAutomationElement FindFirst([In] TreeScope scope, [In, MarshalAs(UnmanagedType.Interface)] IUIAutomationCondition condition);

    [return: MarshalAs(UnmanagedType.Interface)]
    IUIAutomationElementArray FindAll([In] TreeScope scope, [In, MarshalAs(UnmanagedType.Interface)] IUIAutomationCondition condition);

    /// <summary>
    /// The property value arrives as a VARIANT and is unwrapped into a managed value at run time,
    /// hence the dynamic return type.
    /// </summary>
    [return: MarshalAs(UnmanagedType.Struct)]
    dynamic GetCurrentPropertyValue([In] int propertyId);

    /// <summary>
    /// Returns the raw pattern object, which the caller casts to a pattern interface such as
    /// IUIAutomationTextPattern or IUIAutomationSelectionItemPattern.
    /// </summary>
    [return: MarshalAs(UnmanagedType.IUnknown)]
    object GetCurrentPattern([In] int patternId);

    int CurrentProcessId { get; }
    int CurrentControlType { get; }

    string CurrentLocalizedControlType { [return: MarshalAs(UnmanagedType.BStr)] get; }

    string CurrentName { [return: MarshalAs(UnmanagedType.BStr)] get; }

    string CurrentClassName { [return: MarshalAs(UnmanagedType.BStr)] get; }
    IntPtr CurrentNativeWindowHandle { get; }
    tagRECT CurrentBoundingRectangle { get; }

    /// <summary>
    /// Cached properties only hold values on elements fetched with a cache request, such as through
    /// GetParentElementBuildCache after AddProperty.
    /// </summary>
    string CachedClassName { [return: MarshalAs(UnmanagedType.BStr)] get; }
    IntPtr CachedNativeWindowHandle { get; }

  }

  [ComImport]
  [Guid("14314595-B4BC-4055-95F2-58F2E42C9855")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [TypeIdentifier]
  public interface IUIAutomationElementArray {
    /// <summary>
    /// Valid indices for GetElement run from 0 to Length - 1.
    /// </summary>
    int Length { get; }

    [return: MarshalAs(UnmanagedType.Interface)]
    IUIAutomationElement GetElement([In] int index);
  }

  [ComImport]
  [Guid("146C3C17-F12E-4E22-8C27-F894B9B79C69")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [TypeIdentifier]
  public interface IUIAutomationEventHandler {
    /// <summary>
    /// Implemented by the caller and invoked by UI Automation when a subscribed event fires;
    /// eventId identifies which event it was.
    /// </summary>
    void HandleAutomationEvent([In, MarshalAs(UnmanagedType.Interface)] UIAutomationClient.IUIAutomationElement sender, [In] int eventId);
  }

  [ComImport]
  [Guid("C270F6B5-5C69-4290-9745-7A7F97169468")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [TypeIdentifier]
  public interface IUIAutomationFocusChangedEventHandler {
    void HandleFocusChangedEvent([In, MarshalAs(UnmanagedType.Interface)] UIAutomationClient.IUIAutomationElement sender);
  }

  [ComImport]
  [Guid("A8EFA66A-0FDA-421A-9194-38021F3578EA")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [TypeIdentifier]
  public interface IUIAutomationSelectionItemPattern {
    /// <summary>
    /// A COM BOOL: nonzero means the element is selected, 0 means it is not.
    /// </summary>
    int CurrentIsSelected { get; }

  }
  [TypeIdentifier]
  [Guid("32EBA289-3583-42C9-9C59-3B6D9A1E9B6A")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [ComImport]
  public interface IUIAutomationTextPattern {
    /// <summary>
    /// Each current selection comes back as a range in the array, so GetElement(0) yields the first
    /// one.
    /// </summary>
    [return: MarshalAs(UnmanagedType.Interface)]
    IUIAutomationTextRangeArray GetSelection();

    IUIAutomationTextRange DocumentRange { [return: MarshalAs(UnmanagedType.Interface)] get; }

  }
  [Guid("A543CC6A-F4AE-494B-8239-C814481187A8")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [TypeIdentifier]
  [ComImport]
  public interface IUIAutomationTextRange {

    void ExpandToEnclosingUnit([In] TextUnit TextUnit);

    /// <summary>
    /// backward is a COM BOOL, and a nonzero value searches toward the start of the range.
    /// </summary>
    [return: MarshalAs(UnmanagedType.Interface)]
    IUIAutomationTextRange FindAttribute([In] int attr, [In, MarshalAs(UnmanagedType.Struct)] object val, [In] int backward);

    [return: MarshalAs(UnmanagedType.Struct)]
    object GetAttributeValue([In] int attr);

    /// <summary>
    /// Passing -1 as maxLength requests the range's text without a length limit.
    /// </summary>
    [return: MarshalAs(UnmanagedType.BStr)]
    string GetText([In] int maxLength);

    /// <summary>
    /// Returns how many units the endpoint actually moved, which can be fewer than count when it
    /// reaches a document boundary.
    /// </summary>
    int MoveEndpointByUnit([In] TextPatternRangeEndpoint endpoint, [In] TextUnit unit, [In] int count);

    /// <summary>
    /// Moves one endpoint of this range onto an endpoint of the other range, e.g. Start onto the
    /// other range's End makes this range begin where that one ends.
    /// </summary>
    void MoveEndpointByRange([In] TextPatternRangeEndpoint srcEndPoint, [In, MarshalAs(UnmanagedType.Interface)] UIAutomationClient.IUIAutomationTextRange range, [In] TextPatternRangeEndpoint targetEndPoint);

    void Select();
  }

  [ComImport]
  [Guid("CE4AE76A-E717-4C98-81EA-47371D028EB6")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [TypeIdentifier]
  public interface IUIAutomationTextRangeArray {
    [return: MarshalAs(UnmanagedType.Interface)]
    UIAutomationClient.IUIAutomationTextRange GetElement([In] int index);
  }

  [ComImport]
  [Guid("4042C624-389C-4AFC-A630-9DF854A541FC")]
  [TypeIdentifier]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IUIAutomationTreeWalker {
    /// <summary>
    /// Each of these methods returns null when no element lies in that direction.
    /// </summary>
    [return: MarshalAs(UnmanagedType.Interface)]
    IUIAutomationElement GetParentElement([In, MarshalAs(UnmanagedType.Interface)] IUIAutomationElement element);

    [return: MarshalAs(UnmanagedType.Interface)]
    IUIAutomationElement GetFirstChildElement([In, MarshalAs(UnmanagedType.Interface)] IUIAutomationElement element);

    [return: MarshalAs(UnmanagedType.Interface)]
    IUIAutomationElement GetLastChildElement([In, MarshalAs(UnmanagedType.Interface)] IUIAutomationElement element);

    [return: MarshalAs(UnmanagedType.Interface)]
    IUIAutomationElement GetNextSiblingElement([In, MarshalAs(UnmanagedType.Interface)] IUIAutomationElement element);

    [return: MarshalAs(UnmanagedType.Interface)]
    IUIAutomationElement GetParentElementBuildCache([In, MarshalAs(UnmanagedType.Interface)] IUIAutomationElement element, [In, MarshalAs(UnmanagedType.Interface)] IUIAutomationCacheRequest cacheRequest);
  }

  /// <summary>
  /// Start is 0 and End is 1, in declaration order.
  /// </summary>
  [TypeIdentifier("944de083-8fb8-45cf-bcb7-c477acb2f897", "UIAutomationClient.TextPatternRangeEndpoint")]
  public enum TextPatternRangeEndpoint {
    TextPatternRangeEndpoint_Start,
    TextPatternRangeEndpoint_End
  }

  [TypeIdentifier("944de083-8fb8-45cf-bcb7-c477acb2f897", "UIAutomationClient.TextUnit")]
  public enum TextUnit {
    TextUnit_Character,
    TextUnit_Format,
    TextUnit_Word,
    TextUnit_Line,
    TextUnit_Paragraph,
    TextUnit_Page,
    TextUnit_Document
  }

  /// <summary>
  /// Flags combine by OR: Subtree 7 is Element 1 + Children 2 + Descendants 4.
  /// </summary>
  [TypeIdentifier("944de083-8fb8-45cf-bcb7-c477acb2f897", "UIAutomationClient.TreeScope")]
  public enum TreeScope {
    TreeScope_Element = 1,
    TreeScope_Children = 2,
    TreeScope_Descendants = 4,
    TreeScope_Parent = 8,
    TreeScope_Ancestors = 16,
    TreeScope_Subtree = 7
  }
}
