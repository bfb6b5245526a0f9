/*
 * Declares COM interop types (event delegates, interfaces and enums) marked with TypeIdentifier
 * for type equivalence. The runtime matches each type to the library's type by its GUID, or by
 * scope and name, so those must stay as written. Interface members are bound by DispId. Enum
 * members carry the library's numeric values, so their order and explicit values must keep
 * matching. ColorDictionaries and ListViewItems implement IEnumerable, and ListView hands out its
 * ListViewItems through items and NewItem.
 */
namespace WindowEyes {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Reflection;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	/// <summary>
	/// The scope and name in TypeIdentifier link this delegate to the library's handler type, so
	/// changing either breaks the match. The handler gets the HotkeyID that fired, an int
	/// parameter, and two flags describing the timing and the default action.
	/// </summary>
	[TypeIdentifier ("9aa48166-4d1c-4c57-b543-4b596c5e1c2f", "WindowEyes.ApplicationEvents_OnHotkey2EventHandler")]
	public delegate bool ApplicationEvents_OnHotkey2EventHandler([In] HotkeyID id, [In] int HotKeyParameter, [In] bool IsBeforeAction, [In] bool DefaultActionAborted);

	/// <summary>
	/// No InterfaceType attribute is given, so the interface is treated as dual. Each member
	/// carries the DispId that the library assigns.
	/// </summary>
	[ComImport]
	[TypeIdentifier]
	[Guid("11B25587-7E1B-4D8D-A7D0-20D2CD2CAD9E")]
	public interface BrowseModeElement {
		/// <summary>
		/// IndexerName exposes this indexer to COM as StringAttribute. In C# it is read as
		/// element[name], and the value comes back as a BSTR-marshalled string.
		/// </summary>
		[IndexerName("StringAttribute")]
		string this[[MarshalAs(UnmanagedType.BStr)][In]string Name] {
			[DispId(3)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		string TagName {
			[DispId(5)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		/// <summary>
		/// The result is marshalled as a VARIANT, so the caller receives an object whose runtime
		/// type must be checked before use.
		/// </summary>
		[return: MarshalAs(UnmanagedType.Struct)]
		[DispId(6)]
		object get_Style([MarshalAs(UnmanagedType.BStr)][In]string Name);
		/// <summary>
		/// This property is typed dynamic, so member access on it is resolved by late binding at
		/// run time, and a bad member name fails only when that call runs.
		/// </summary>
		dynamic Style { get; }

		/// <summary>
		/// The value is returned as an IDispatch pointer. Casting it to another COM interface
		/// performs a QueryInterface, which throws InvalidCastException if that interface is not
		/// supported.
		/// </summary>
		object NativeInterface {
			[DispId(7)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}

		string Attributes {
			[DispId(8)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

	}

	/// <summary>
	/// The implicit values are 0, 1 and 2 in declaration order, so reordering these members changes
	/// which state each number means.
	/// </summary>
	[TypeIdentifier("9aa48166-4d1c-4c57-b543-4b596c5e1c2f", "WindowEyes.CheckState")]
	public enum CheckState {
		csUnchecked,
		csChecked,
		csPartiallyChecked,
	}

	[TypeIdentifier("9aa48166-4d1c-4c57-b543-4b596c5e1c2f", "WindowEyes.ClientInformationEvents_OnShutdownEventHandler")]
	public delegate void ClientInformationEvents_OnShutdownEventHandler();

	/// <summary>
	/// DefaultMember Item and IEnumerable let the collection be indexed and walked with foreach.
	/// LookUp takes a Color and an optional ClosestMatch VARIANT, which may be left out at the
	/// call.
	/// </summary>
	[ComImport]
	[TypeIdentifier]
	[Guid("04819B3B-C4D7-4D62-884F-09DF0C436CED")]
	[DefaultMember("Item")]
	public interface ColorDictionaries : IEnumerable {
		[return: MarshalAs(UnmanagedType.Interface)]
		[DispId(1002)]
		ColorEntry LookUp([In][MarshalAs(UnmanagedType.Interface)]Color Color, [Optional][In][MarshalAs(UnmanagedType.Struct)]object ClosestMatch);

	}

	[ComImport]
	[TypeIdentifier]
	[Guid("2853890E-9D0C-4368-8E79-F9D7E88F8604")]
	public interface ColorEntry {
		/// <summary>
		/// The getter and setter share DispId 4, forming a COM property get and put pair on the
		/// entry.
		/// </summary>
		string Translation {
			[DispId(4)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[DispId(4)]
			[param: MarshalAs(UnmanagedType.BStr)]
			[param: In]
			set;
		}

	}

	/// <summary>
	/// Values overlap across control kinds. buttonClicked, checkboxClicked, radiobuttonClicked,
	/// staticClicked, trackbarLineUp, updownUp and updownLeft are all 0, and listviewFocus equals
	/// treeviewFocus at -7. So the event value alone does not identify the control that sent it, a
	/// switch cannot hold two labels with one value, and ToString may return any of the aliased
	/// names.
	/// </summary>
	[TypeIdentifier("9aa48166-4d1c-4c57-b543-4b596c5e1c2f", "WindowEyes.DialogEvent")]
	public enum DialogEvent {
		dialogCreated = 272,
		dialogClosing = 16,
		buttonClicked = 0,
		buttonDisable = 4,
		buttonDoubleClicked = 5,
		buttonFocus = 6,
		buttonBlur = 7,
		checkboxClicked = 0,
		checkboxDisable = 4,
		checkboxDoubleClicked = 5,
		checkboxFocus = 6,
		checkboxBlur = 7,
		radiobuttonClicked = 0,
		radiobuttonDisable = 4,
		radiobuttonDoubleClicked = 5,
		radiobuttonFocus = 6,
		radiobuttonBlur = 7,
		staticClicked = 0,
		staticDoubleClicked = 1,
		staticEnabled = 2,
		staticDisabled = 3,
		editboxFocus = 256,
		editboxBlur = 512,
		editboxChange = 768,
		editboxUpdate = 1024,
		editboxMemoryError = 1280,
		editboxTooMuchText = 1281,
		editboxHorizontalScroll = 1537,
		editboxVerticalScroll = 1538,
		editboxAlignmentLTR = 1792,
		editboxAlignmentRTL = 1793,
		/// <summary>
		/// Negative values sit beside the positive codes. listboxMemoryError shares -2 with
		/// listviewClicked and treeviewClicked, so a test for one name also matches the others.
		/// </summary>
		listboxMemoryError = -2,
		listboxSelectionChange = 1,
		listboxDoubleClicked = 2,
		listboxSelectionCancel = 3,
		listboxFocus = 4,
		listboxBlur = 5,
		comboboxMemoryError = -1,
		comboboxSelectionChange = 1,
		comboboxDoubleClicked = 2,
		comboboxFocus = 3,
		comboboxBlur = 4,
		comboboxEditChange = 5,
		comboboxEditUpdate = 6,
		comboboxDropdown = 7,
		comboboxCloseup = 8,
		comboboxSelectionEndOk = 9,
		comboboxSelectionEndCancel = 10,
		trackbarLineUp = 0,
		trackbarLineDown = 1,
		trackbarPageUp = 2,
		trackbarPageDown = 3,
		trackbarTop = 6,
		trackbarBottom = 7,
		trackbarEndTrack = 8,
		updownUp = 0,
		updownLeft = 0,
		updownDown = 1,
		updownRight = 1,
		updownChange = -722,
		listviewFocus = -7,
		listviewBlur = -8,
		listviewItemChanged = -101,
		listviewKeydown = -155,
		listviewClicked = -2,
		treeviewFocus = -7,
		treeviewBlur = -8,
		treeviewSelectionChange = -451,
		treeviewItemExpanded = -455,
		treeviewSelectionChanging = -450,
		treeviewItemExpanding = -454,
		treeviewKeydown = -412,
		treeviewClicked = -2,
		menuSelection = 294,
	}

	/// <summary>
	/// Values are implicit from hkNone = 0 upward, so inserting or removing a member shifts every
	/// later value and breaks the match with the library. Counting gives hkNextParagrah 15.
	/// </summary>
	[TypeIdentifier("9aa48166-4d1c-4c57-b543-4b596c5e1c2f", "WindowEyes.HotkeyID")]
	public enum HotkeyID {
		hkNone,
		hkPriorCharacter,
		hkCharacter,
		hkNextCharacter,
		hkPriorWord,
		hkWord,
		hkNextWord,
		hkPriorLine,
		hkLine,
		hkNextLine,
		hkPriorSentence,
		hkSentence,
		hkNextSentence,
		hkPriorParagraph,
		hkParagraph,
		hkNextParagrah,
		/// <summary>
		/// Set explicitly to 15, the same value as hkNextParagrah above, so both names mean one
		/// hotkey. Counting resumes from here, so hkTopToCursor is 16.
		/// </summary>
		hkNextParagraph = 15,
		hkTopToCursor,
		hkCursorToBottom,
		hkLeftToCursor,
		hkCursorToRight,
		hkUserWindow0,
		hkUserWindow1,
		hkUserWindow2,
		hkUserWindow3,
		hkUserWindow4,
		hkUserWindow5,
		hkUserWindow6,
		hkUserWindow7,
		hkUserWindow8,
		hkUserWindow9,
		hkUserWindow10,
		hkUserWindow11,
		hkUserWindow12,
		hkUserWindow13,
		hkUserWindow14,
		hkUserWindow15,
		hkUserWindow16,
		hkUserWindow17,
		hkUserWindow18,
		hkUserWindow19,
		hkAnyWindow,
		hkActiveUserWindow,
		hkReadToEnd,
		hkUnicodeAndAttributes,
		hkFieldData,
		hkFieldName,
		hkLabelFieldName,
		hkSpeakSummary,
		hkDefaultButton,
		hkAnyLine,
		hkHighlight,
		hkSetHighlightColor,
		hkHighlightRotor,
		hkTimeAndDate,
		hkPosition,
		hkSilence,
		hkVerbosity,
		hkMenu,
		hkBypass,
		hkAttributeChangeToggle,
		hkMouseBoundaryRotor,
		hkSingleClickLeftButton,
		hkSingleClickMiddleButton,
		hkSingleClickRightButton,
		hkDoubleClickLeftButton,
		hkDoubleClickMiddleButton,
		hkDoubleClickRightButton,
		hkToggleLeftButton,
		hkToggleMiddleButton,
		hkToggleRightButton,
		hkDragAndDrop,
		hkMouseHorizontalLock,
		hkMouseVerticalLock,
		hkWEMouseToggle,
		hkMouseUp,
		hkMouseDown,
		hkMouseLeft,
		hkMouseRight,
		hkMouseTopLeft,
		hkMouseTopRight,
		hkMouseBottomLeft,
		hkMouseBottomRight,
		hkMousePriorCharacter,
		hkMouseCharacter,
		hkMouseNextCharacter,
		hkMousePriorWord,
		hkMouseWord,
		hkMouseNextWord,
		hkMousePriorLine,
		hkMouseLine,
		hkMouseNextLine,
		hkMousePriorSentence,
		hkMouseSentence,
		hkMouseNextSentence,
		hkMousePriorParagraph,
		hkMouseParagraph,
		hkMouseNextParagraph,
		hkMousePriorIcon,
		hkMouseIcon,
		hkMouseNextIcon,
		hkMousePriorClip,
		hkMouseClip,
		hkMouseNextClip,
		hkTopToMouse,
		hkMouseToBottom,
		hkLeftToMouse,
		hkMouseToRight,
		hkMouseBeginningOfLine,
		hkMouseEndOfLine,
		hkMouseUpDownSpeak,
		hkMouseToFocus,
		hkCursorToMouse,
		hkSyncWeAndMouse,
		hkRouteToSpecifiedHighlight,
		hkRouteMouseToWindow,
		hkMousePosition,
		hkMouseUnicodeAndAttributes,
		hkMouseSearch,
		hkMouseContinueSearch,
		hkMousePriorAttribute,
		hkMouseNextAttribute,
		hkMousePriorControl,
		hkMouseNextControl,
		hkDescribePointer,
		hkCapturePointer,
		hkEditDictionaries,
		hkSpeakAllToggle,
		hkToggleAllVoicesApp,
		hkToggleAllVoices,
		hkEntireScreen,
		hkReadActiveWindow,
		hkTitleApp,
		hkFocusTitle,
		hkStatusLine,
		hkLastFlashAndTooltip,
		hkProgressOrScrollbar,
		hkReadMenuBar,
		hkHighlightedBlock,
		hkKeyDescriber,
		hkContextSensitiveHelp,
		hkVoiceDown,
		hkVoiceUp,
		hkVoiceSelectionRotor,
		hkVoiceParameterRotor,
		hkNumbersRotor,
		hkSignalCursorPositionToggle,
		hkWordMode,
		hkLineFilterStatusRotor,
		hkCapitalizationAlertRotor,
		hkFormatAlertToggle,
		hkSetFormatAlertOffset,
		hkSelectUserWindow,
		hkUserWindowCoordinates,
		hkUserWindowTopLeft,
		hkUserWindowBottomRight,
		hkUserWindowDefinition,
		hkUserWindowStatus,
		hkReadUserWindowCoordinates,
		hkSetUserWindowColor,
		hkSelectHyperactiveWindow,
		hkHyperactiveWindowCoordinates,
		hkHyperactiveWindowTopLeft,
		hkHyperactiveWindowBottomRight,
		hkHyperactiveWindowDefinition,
		hkReadHyperactiveWindowCoordinates,
		hkHyperactiveWindowsRotor,
		hkAutodetectCursor,
		hkAutoLabelGraphics,
		hkBrowseMode,
		hkSwitchLanguage,
		hkSystemTray,
		hkReclass,
		hkRedraw,
		hkLoadSet,
		hkSaveSet,
		hkReloadScript,
		hkDumpOSM,
		hkLinkNext,
		hkLinkPrior,
		hkControlNext,
		hkControlPrior,
		hkSpecifiedControlNext,
		hkSpecifiedControlPrior,
		hkTextNext,
		hkTextPrior,
		hkGraphicNext,
		hkGraphicPrior,
		hkFrameNext,
		hkFramePrior,
		hkDifferentLineNext,
		hkDifferentLinePrior,
		hkVisitedLinkNext,
		hkVisitedLinkPrior,
		hkAnchorNext,
		hkAnchorPrior,
		hkFieldsetNext,
		hkFieldSetPrior,
		hkFormNext,
		hkFormPrior,
		hkHeadingNext,
		hkHeadingPrior,
		hkParagraphNext,
		hkParagraphPrior,
		hkBlockQuoteNext,
		hkBlockQuotePrior,
		hkListNext,
		hkListPrior,
		hkListItemNext,
		hkListItemPrior,
		hkTableNext,
		hkTablePrior,
		hkEnterTableMode,
		hkExitTableMode,
		hkExitAllTableModes,
		hkBrowseModeCellRight,
		hkBrowseModeCellLeft,
		hkBrowseModeCellUp,
		hkBrowseModeCellDown,
		hkEndOfRow,
		hkBeginningOfRow,
		hkTopOfColumn,
		hkBottomOfColumn,
		hkHeaderRotor,
		hkBrowseModeElementProperties,
		hkPlacemarkerDialog,
		hkPlacemarkerNext,
		hkPlacemarkerPrior,
		hkPlacemarkerHotkey,
		hkBrowseModePageNavigation,
		hkPreviousPosition,
		hkAutoLoad,
		hkRefreshRotor,
		hkLineNext,
		hkLinePrior,
		hkSpellingOrGrammarNext,
		hkSpellingOrGrammarPrior,
		hkRevisionNext,
		hkRevisionPrior,
		hkTableCellRight,
		hkTableCellLeft,
		hkTableCellUp,
		hkTableCellDown,
		hkToFirstCellOfColumn,
		hkToLastCellOfColumn,
		hkToFirstCellOfRow,
		hkToLastCellOfRow,
		hkToTopLeftCell,
		hkToBottomRightCell,
		hkRow,
		hkFromRowStart,
		hkRowToEnd,
		hkFirstRowCell,
		hkColumn,
		hkFromColumnStart,
		hkColumnToEnd,
		hkFirstColumnCell,
		hkCurrentCell,
		hkElementProperties,
		hkPageNavigation,
		hkHeaderAndTotals,
		hkMonitorCells,
		hkMonitorCell1,
		hkMonitorCell2,
		hkMonitorCell3,
		hkMonitorCell4,
		hkMonitorCell5,
		hkMonitorCell6,
		hkMonitorCell7,
		hkMonitorCell8,
		hkMonitorCell9,
		hkMonitorCell10,
		hkAnyMonitorCell,
		hkReadTotalCell,
		hkReadComment,
		hkReadFormula,
		hkPreviousCell,
		hkOutlookCalendar,
		hkShutdownWindowEyes,
		hkBatteryLevel,
		hkScriptStatusRotor,
		hkLandmarkNext,
		hkLandmarkPrevious,
		hkButtonNext,
		hkButtonPrevious,
		hkComboboxNext,
		hkComboboxPrevious,
		hkEditboxNext,
		hkEditboxPrevious,
		hkRadioButtonNext,
		hkRadioButtonPrevious,
		hkCheckboxNext,
		hkCheckboxPrevious,
		hkFormInteraction,
		hkSelection,
		hkReadCurrentCell,
		/// <summary>
		/// Explicit values far below the implicit range, so they do not move when members are added
		/// above them. The next two members take the consecutive values -2147483646 and
		/// -2147483645.
		/// </summary>
		hkWordEnhanced = -2147483647,
		hkOfficeAttributeStatus = -2147483646,
		hkOfficeSmartTab = -2147483645,
	}

	/// <summary>
	/// One indexed property, exposed to COM as Number, reads and writes an int by section and key.
	/// Get and set both use DispId 4, and the optional defVal is passed as a VARIANT.
	/// </summary>
	[ComImport]
	[TypeIdentifier]
	[Guid("3706B606-932A-4C9D-ADBD-9B93C7BE4E8D")]
	public interface IniFile {
		[IndexerName("Number")]
		int this[[MarshalAs(UnmanagedType.BStr)][In]string section, [MarshalAs(UnmanagedType.BStr)][In]string Key, [Optional][In][MarshalAs(UnmanagedType.Struct)]object defVal] {
			[DispId(4)]
			get;
			[DispId(4)]
			[param: In]
			set;
		}

	}

	/// <summary>
	/// Focused is read-only here, while ListViewItem.Focused can also be set. The row collection is
	/// reached through items, and NewItem returns a ListViewItem.
	/// </summary>
	[ComImport]
	[TypeIdentifier]
	[Guid("4FD84575-2DE1-4823-89FD-CA13BE72ABA5")]
	[DefaultMember("Text")]
	public interface ListView {
		bool Focused {
			[DispId(6)]
			get;
		}

		ListViewItems items {
			[return: MarshalAs(UnmanagedType.Interface)]
			[DispId(205)]
			get;
		}

		[DispId(2001)]
		void Clear();

		[return: MarshalAs(UnmanagedType.Interface)]
		[DispId(2002)]
		ListViewItem NewItem();

	}

	[ComImport]
	[TypeIdentifier]
	[Guid("BD6EA316-F119-4E3B-B6D5-0F89AA4CEB32")]
	[DefaultMember("Text")]
	public interface ListViewItem {
		/// <summary>
		/// A read-write int on the item under DispId 4, so a caller can attach a number to each row
		/// and read it back later.
		/// </summary>
		int Data {
			[DispId(4)]
			get;
			[DispId(4)]
			[param: In]
			set;
		}

		/// <summary>
		/// Read and written under DispId 5, so code can test an item's focus or move focus to it.
		/// </summary>
		bool Focused {
			[DispId(5)]
			get;
			[DispId(5)]
			[param: In]
			set;
		}

		/// <summary>
		/// A read-only position of the item, exposed through a getter only.
		/// </summary>
		int index { [DispId(11)] get; }

	}

	/// <summary>
	/// Item has DispId 0, the COM default member, which matches DefaultMember Item, so late-bound
	/// callers can index the collection directly. Selected returns another ListViewItems, so Count
	/// and Item work the same way on that subset.
	/// </summary>
	[ComImport]
	[TypeIdentifier]
	[Guid("1189BF9D-C69F-43CB-AD9A-39B77D2744CD")]
	[DefaultMember("Item")]
	public interface ListViewItems : IEnumerable {
		int Count { [DispId(3)] get; }

		ListViewItems Selected {
			[DispId(4)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		[return: MarshalAs(UnmanagedType.Interface)]
		[DispId(0)]
		ListViewItem Item([In]int index);

	}

	/// <summary>
	/// The implicit values are 0 to 2 in declaration order, so callers compare the result against
	/// these names.
	/// </summary>
	[TypeIdentifier("9aa48166-4d1c-4c57-b543-4b596c5e1c2f", "WindowEyes.PlacemarkerResult")]
	public enum PlacemarkerResult {
		pmFailed,
		pmMoved,
		pmMovedAndWrapped,
	}

	/// <summary>
	/// Inside this namespace, Version resolves to the WindowEyes.Version interface below, not
	/// System.Version. Code that imports both System and WindowEyes must qualify the name, or an
	/// unqualified use is ambiguous and does not compile.
	/// </summary>
	[ComImport]
	[TypeIdentifier]
	[Guid("713468F4-0BB7-4DE2-B7AE-373C6AE2949F")]
	public interface Process {
		Version Version {
			[DispId(19)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
	}

	/// <summary>
	/// Called with an object name marshalled as a BSTR and a flag telling whether that object is
	/// loaded.
	/// </summary>
	[TypeIdentifier("9aa48166-4d1c-4c57-b543-4b596c5e1c2f", "WindowEyes.SharedObjectEvents_OnStateChangeEventHandler")]
	public delegate void SharedObjectEvents_OnStateChangeEventHandler([In][MarshalAs(UnmanagedType.BStr)]string ObjectName, [In]bool Loaded);

	/// <summary>
	/// Four read-only int parts under DispIds 3 to 6. Each part is fetched by a separate COM call,
	/// so comparing versions means reading and comparing the parts in order.
	/// </summary>
	[ComImport]
	[TypeIdentifier]
	[Guid("B457E747-8F0A-44D6-B812-48A3E7DA4F81")]
	public interface Version {
		int Major {
			[DispId(3)]
			get;
		}

		int Minor {
			[DispId(4)]
			get;
		}

		int Build {
			[DispId(5)]
			get;
		}

		int Revision {
			[DispId(6)]
			get;
		}

	}

	/// <summary>
	/// The implicit values are 0 to 3 in declaration order, so reordering these members changes
	/// what each number from the library means here.
	/// </summary>
	[TypeIdentifier("9aa48166-4d1c-4c57-b543-4b596c5e1c2f", "WindowEyes.WindowStatus")]
	public enum WindowStatus {
		wsMinimized,
		wsMaximized,
		wsNormal,
		wsRestored,
	}
}
