/*
 * Declares embedded COM types for an event model: CursorKey exposes two CursorKeyAction objects,
 * each carrying a CursorKeyActions id, and two delegates carry cursor key and hotkey events. The
 * TypeIdentifier scope and name pairs tie these local types to the matching library types by
 * identity rather than by assembly.
 */
using System;
using System.Runtime.InteropServices;

namespace WindowEyes {
  /// <summary>
  /// With no InterfaceType attribute the interface is dual, and its two getters are reached by
  /// dispatch IDs 5 and 6.
  /// </summary>
  [ComImport, TypeIdentifier]
  [Guid("275e3f64-d44a-4643-97d7-5c741320cad3")]
  public interface CursorKey {
    CursorKeyAction FirstAction {
      [DispId(5)]
      [return: MarshalAs(UnmanagedType.Interface)]
      get;
    }

    CursorKeyAction SecondAction {
      [DispId(6)]
      [return: MarshalAs(UnmanagedType.Interface)]
      get;
    }

  }
  /// <summary>
  /// Both event handler delegates return a bool to the event source.
  /// </summary>
  [TypeIdentifier("9aa48166-4d1c-4c57-b543-4b596c5e1c2f", "WindowEyes.ApplicationEvents_OnCursorKeyEventHandler")]
  public delegate bool ApplicationEvents_OnCursorKeyEventHandler([In, MarshalAs(UnmanagedType.Interface)] WindowEyes.CursorKey CursorKey, [In] bool IsBeforeApplication, [In] bool DefaultActionAborted);

  [TypeIdentifier("9aa48166-4d1c-4c57-b543-4b596c5e1c2f", "WindowEyes.ApplicationEvents_OnHotkeyEventHandler")]
  public delegate bool ApplicationEvents_OnHotkeyEventHandler([In] WindowEyes.HotkeyID id, [In] bool IsBeforeAction, [In] bool DefaultActionAborted);

  /// <summary>
  /// ckaUndefined is 0 and the remaining members run from 1 to 31 in declaration order.
  /// </summary>
  [TypeIdentifier("9aa48166-4d1c-4c57-b543-4b596c5e1c2f", "WindowEyes.CursorKeyActions")]
  public enum CursorKeyActions {
    ckaUndefined,
    ckaPriorCharacterBefore = 1,
    ckaPriorCharacterAfter = 2,
    ckaCharacterBefore = 3,
    ckaCharacterAfter = 4,
    ckaNextCharacter = 5,
    ckaWordPrior = 6,
    ckaWord = 7,
    ckaWordNext = 8,
    ckaLinePrior = 9,
    ckaLine = 10,
    ckaLineNext = 11,
    ckaSentence = 12,
    ckaParagraph = 13,
    ckaToEndOfLine = 14,
    ckaHighlight = 15,
    ckaHighlightedText = 16,
    ckaCursorPosition = 17,
    ckaFieldData = 18,
    ckaFieldName = 19,
    ckaFieldNameAndData = 20,
    ckaTitleStatus = 21,
    ckaSpeakWindow = 22,
    ckaActiveWindow = 23,
    ckaMouseToWindow = 24,
    ckaMouseTopLeft = 25,
    ckaLoadSet = 26,
    ckaIgnoreSpeakWindows = 27,
    ckaExecuteHotkey = 28,
    ckaWordEnhanced = 29,
    ckaOfficeAttributeStatus = 30,
    ckaOfficeSmartTab = 31
  }

  [ComImport]
  [Guid("e362fb3e-5315-4ecc-9b81-fc8281f64786")]
  [TypeIdentifier]
  public interface CursorKeyAction {
    /// <summary>
    /// The getter and setter share dispatch ID 4 because both address the same property.
    /// </summary>
    CursorKeyActions id {
      [DispId(4)]
      get;
      [DispId(4)]
      [param: In]
      set;
    }

  }
}
