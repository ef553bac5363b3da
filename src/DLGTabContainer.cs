/*
 * Models a tab container whose pages are children, with only the active page displayed. The tab
 * strip runs from 10 to 30 units below the top, and each tab is 50 wide from the left edge. One
 * more slot after the last tab creates a page, and hit tests map clicks to pages through this
 * geometry. The selected index is stored as a property, one-based in an embedded IDD model, and is
 * rewritten whenever the selection or page order changes. Removing the last page adds a new page
 * in its place.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using System.ComponentModel.Design;
using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;
using Microsoft.Win32;

namespace com.quavanex.alsavel.codegen.Dialog.Model
{
	public class DLGTabContainer : DLGContainer
	{
		/// <summary>
		/// _tabItemEnd also sets the top border, which keeps the pages below the tab strip.
		/// </summary>
		public const int _tabItemWidth= 50;
		public const int _tabItemStart= 10;
		public const int _tabItemHeight= 20;
		public const int _tabItemEnd= 30;

		private DLGTabPage _activePage;
		/// <summary>
		/// Holds only the active page. DisplayedChildren returns this list, so only that page is
		/// shown.
		/// </summary>
		private List<DLGWidget> _displayedChild;
		public int SelectedPage
		{
			get
			{
				Object storedValue = GetValue("SelectedPage");
				if (storedValue == null)
					return 0;
				// Example: in an embedded model, a stored 3 reads as page 2.
				if (_dialogModel.EmbeddedIDDModel && (int)storedValue > 0)
					return (int)storedValue - 1;
				return (int)storedValue;
			}
			set
			{
				// In an embedded IDD model the stored value is one-based, so page 0 is written as
				// 1; the getter and a reload subtract it back (the default 0 stays page 0).
				if (_dialogModel.EmbeddedIDDModel)
					ChangeValue("SelectedPage",value+1);
				else
					ChangeValue("SelectedPage",value);
				// An index past the last page is still stored but leaves the active page
				// unchanged.
				if (_children.Count > value)
				{
					_activePage = (DLGTabPage)_children[value];
					_displayedChild.Clear();
					_displayedChild.Add(_activePage);
				}
			}
		}
		public DLGTabPage ActivePage { get { return _activePage; } }

		public override List<DLGWidget> DisplayedChildren
		{
			get { return _displayedChild; }
		}

		private DLGDialogModel _dialogModel;
		// ------------------------------------------------------------
		public DLGTabContainer(DLGDialogModel iDialogModel, VSDComponentDescriptor iComponentModel):base(iDialogModel,iComponentModel)
		{
			_dialogModel = iDialogModel;
			SetMinimalSize(new Size(60,60));
			_borderSize = new Rectangle(4,_tabItemEnd,7,7);
			_numRows = 1;
			_numCols = 1;

			_displayedChild = new List<DLGWidget>();
		}
		protected override void OnPropertyInitialized(string iPropertyName)
		{
			if (iPropertyName == "SelectedPage")
			{
                Object storedValue= GetValue("SelectedPage");
				// On load, a missing or non-integer value is ignored, and an out-of-range index
				// leaves the active page as it was.
				if ((storedValue == null) || (!(storedValue is int)))
					return;
				int selected = (int)storedValue;
				if (_dialogModel.EmbeddedIDDModel && selected > 0) selected--;
				if(_children.Count > selected) 
				{
					_activePage = (DLGTabPage)_children[selected];
					ChangeSelectedPage(_activePage);
				}
			}
			base.OnPropertyInitialized(iPropertyName);
		}
        // ------------------------------------------------------------
        public void AddPage()
        {
            DLGTabPage ChildPage = (DLGTabPage)DLGWidgetFactory.CreateWidget("CATDlgTabPage",DialogModel,true);
            string name = ChildPage.Name;
            // The title is the generated name without its first three characters, or Page when the
            // name has three characters or fewer.
            if (name.Length > 3)
                ChildPage.Title =name.Substring(3);
            else
                ChildPage.Title = "Page";
            ChildPage.ParentContainer = this;

            // The page is added before it is selected, because ChangeSelectedPage looks up its
            // index among the children.
            AddChild(ChildPage);
            ChangeSelectedPage(ChildPage);
        }
		// ------------------------------------------------------------
		public override void AddChild(DLGWidget widget)
		{
			base.AddChild(widget);
			// The first page added becomes the selected page.
			if (_children.Count == 1)
			{
				ChangeSelectedPage((DLGTabPage)widget);
			}
			// size correction
			int minWidth = _tabItemWidth*(_children.Count+1);
			// The width allows one 50-unit tab per page plus the add slot. Three pages give 200,
			// and each page then gets a minimal size of 190 by 35. The container's minimum only
			// grows here.
			if (minWidth >MinSize.Width )
				MinSize = new Size(minWidth,MinSize.Height);

			foreach(DLGWidget page in _children) 
			{
				// try to keep choosen size
				page.SetMinimalSize(new Size(minWidth - _tabItemStart,_tabItemEnd+5));
			}
		}

		// ------------------------------------------------------------
		public override void RemoveChild(DLGWidget widget)
		{
			base.RemoveChild(widget);
			// If the container becomes empty, a new page is added; otherwise the first page is
			// selected, whichever page was removed.
			if (_children.Count == 0)
			{
				// add a page
                AddPage();
			}
			else
			{
				ChangeSelectedPage((DLGTabPage)_children[0]);
			}
			// size correction
			int minWidth = _tabItemWidth*(_children.Count+1);
			// Unlike AddChild, this can shrink the minimum width, though not below 60.
			MinSize = new Size(Math.Max(minWidth,60),MinSize.Height);

			foreach(DLGWidget page in _children) 
			{
				// try to keep choosen size
				page.SetMinimalSize(new Size(minWidth - _tabItemStart,_tabItemEnd+5));
			}

		}

		// ------------------------------------------------------------
		public void SelectTabPage(Point iPosition)
		{
			// Example with Left at 0 and two pages: X 30 selects the first page, X 80 the second,
			// X 120 falls in the add slot and creates a page, and X 160 does nothing.
			if (iPosition.Y < DrawingPosition.Top + _tabItemStart) return;
			if (iPosition.Y > DrawingPosition.Top + _tabItemEnd) return;
			if (iPosition.X < DrawingPosition.Left) return;
			int left = DrawingPosition.Left;
			foreach(DLGWidget page in _children) 
			{
				left += _tabItemWidth;
				if (iPosition.X < left)
				{
					DLGTabPage newActivePage = (DLGTabPage)page;
					if (_activePage != newActivePage)
					{
                        // The change is bracketed by BeginUpdate and EndUpdate on the dialog
                        // model, which SelectTabPageNoCreation doesn't do.
                        DialogModel.BeginUpdate();
						ChangeSelectedPage(newActivePage);
                        DialogModel.EndUpdate();
					}
					return;
				}
			}

			left += _tabItemWidth;
			if (iPosition.X < left)
			{
                DialogModel.BeginUpdate();
				AddPage();
                DialogModel.EndUpdate();
			}
		}
        public bool IsSelectPage(Point iPosition)
        {
            // Uses the same hit test as SelectTabPage but changes nothing; the add slot counts as
            // a hit.
            if (iPosition.Y < DrawingPosition.Top + _tabItemStart) return false;
            if (iPosition.Y > DrawingPosition.Top + _tabItemEnd) return false;
            if (iPosition.X < DrawingPosition.Left) return false;
            int left = DrawingPosition.Left;
            foreach (DLGWidget page in _children)
            {
                left += _tabItemWidth;
                if (iPosition.X < left)
                {
                    return true;
                }
            }

            left += _tabItemWidth;
            if (iPosition.X < left)
            {
                return true;
            }
            return false;
        }
        // ------------------------------------------------------------
        public void SelectTabPageNoCreation(Point iPosition)
        {
            // A click in the add slot does nothing here.
            if (iPosition.Y < DrawingPosition.Top + _tabItemStart) return;
            if (iPosition.Y > DrawingPosition.Top + _tabItemEnd) return;
            if (iPosition.X < DrawingPosition.Left) return;
            int left = DrawingPosition.Left;
            foreach (DLGWidget page in _children)
            {
                left += _tabItemWidth;
                if (iPosition.X < left)
                {
                    DLGTabPage newActivePage = (DLGTabPage)page;
                    if (_activePage != newActivePage)
                    {
                        ChangeSelectedPage(newActivePage);
                    }
                    return;
                }
            }
        }
        public bool IsSelectPageNoCreation(Point iPosition)
        {
            if (iPosition.Y < DrawingPosition.Top + _tabItemStart) return false;
            if (iPosition.Y > DrawingPosition.Top + _tabItemEnd) return false;
            if (iPosition.X < DrawingPosition.Left) return false;
            int left = DrawingPosition.Left;
            foreach (DLGWidget page in _children)
            {
                left += _tabItemWidth;
                if (iPosition.X < left)
                {
                    return true;
                }
            }
            return false;
        }

		public int GetSelectedPage(Point iPosition)
		{
			// Only X is used. A point left of the container gives 0, and a point past the last tab
			// gives the last index, or -1 with no pages. Example with Left at 0: X 75 gives 1.
			if (iPosition.X < DrawingPosition.Left) return 0;
			int left = DrawingPosition.Left;
			int count = 0;
			foreach(DLGWidget page in _children) 
			{
				left += _tabItemWidth;
				if (iPosition.X < left)
				{
					return count;
				}
				count++;
			}
			return count-1;
		}

        // ------------------------------------------------------------
        private void ChangeSelectedPage(DLGTabPage iTabPage)
        {
            _activePage = iTabPage;
            _displayedChild.Clear();
            _displayedChild.Add(_activePage);

            // Writing the index through SelectedPage keeps the stored value in step with the
            // active page.
            SelectedPage = _children.IndexOf(_activePage);
        }
		public void MovePage(int iOldPos,int iNewPos)
		{
			// iNewPos indexes the list after the page is taken out. Example: with pages A, B, C
			// and C active, MovePage(2, 0) gives C, A, B and stores 0 as the selected index.
			DLGWidget page = _children[iOldPos];
			_children.RemoveAt(iOldPos);
			_children.Insert(iNewPos,page);
            SelectedPage = _children.IndexOf(_activePage);
		}
	}
}
