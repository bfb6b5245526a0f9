/*
 * Collects the visible names in a window's UI Automation subtree, keeping each new name as a line
 * of text and as an element with its screen rectangle. The constructor builds a walker limited to
 * on-screen control elements. GetWindowText clears the name list and walks depth-first from the
 * window handle. The elements dictionary is not cleared here, so entries pile up across calls.
 */
using System;
using System.Collections.Generic;

namespace VirtualViewHelper
{
	class UIA
	{
		UIAutomationClient.CUIAutomation client = null;
		UIAutomationClient.IUIAutomationTreeWalker tw = null;

		/// <summary>
		/// Names from the current walk; used both to skip duplicates and to build the returned
		/// text.
		/// </summary>
		List<string> strings = null;
		public Scripting.Dictionary elements = null;

		public UIA()
		{
			strings = new List<string>();
			elements = new Scripting.Dictionary();
			client = new UIAutomationClient.CUIAutomation();
			InitGetWindowText();
		}

		void InitGetWindowText()
		{
			UIAutomationClient.IUIAutomationCondition controlCondition = client.CreatePropertyCondition(UIAutomationClient.UIA_PropertyIds.UIA_IsControlElementPropertyId, true);
			UIAutomationClient.IUIAutomationCondition onscreenCondition = client.CreatePropertyCondition(UIAutomationClient.UIA_PropertyIds.UIA_IsOffscreenPropertyId, false);
			UIAutomationClient.IUIAutomationCondition condition = client.CreateAndCondition(controlCondition, onscreenCondition);
			try
			{
				tw = client.CreateTreeWalker(condition);
			}
			catch (Exception e)
			{
				MyDebug.Exception(e);
			}
		}

		public string GetWindowText(int hwnd)
		{
			strings.Clear();
			UIAutomationClient.IUIAutomationElement e = client.ElementFromHandle((IntPtr)hwnd);
			TreeWalker(e);
			// For example, the names "OK" and "Cancel" give "OK\r\nCancel".
			return string.Join("\r\n", strings.ToArray());
		}
		void TreeWalker(UIAutomationClient.IUIAutomationElement e)
		{
			try
			{
				if (e != null)
				{
					string name = e.CurrentName;
					if (!(string.IsNullOrEmpty(name) || strings.Contains(name)))
					{
						strings.Add(name);

						dynamic vvelement = Program.vv_so.UIAElement();
						vvelement.Name = name;
						UIAutomationClient.tagRECT rect = e.CurrentBoundingRectangle;
						vvelement.ScreenRectangle = Program.weapp.ScreenRectangle(rect.left, rect.top,
							rect.right, rect.bottom);
						// The key is the count before adding, so keys run 0, 1, 2 and so on.
						elements.Add(elements.Count, vvelement);
					}
				}

				// Each child's subtree is finished before its next sibling, giving depth-first
				// pre-order.
				UIAutomationClient.IUIAutomationElement ce = (e != null) ? tw.GetFirstChildElement(e) : null;
				while (ce!= null)
				{
					TreeWalker(ce); ce = tw.GetNextSiblingElement(ce);
				}
			}
			catch (Exception f)
			{
				MyDebug.Exception(f);
			}
		}

		UIAutomationClient.IUIAutomationElement GetParent(UIAutomationClient.IUIAutomationElement e)
		{
			// Uses its own content-view walker rather than the on-screen filter in tw.
			UIAutomationClient.IUIAutomationCondition condition = client.ContentViewCondition;
			UIAutomationClient.IUIAutomationTreeWalker tw = client.CreateTreeWalker(condition);
			return tw.GetParentElement(e);
		}
	}
}
