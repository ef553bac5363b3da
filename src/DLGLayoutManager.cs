/*
 * Base for container layout managers: it binds to one container and answers point lookups over
 * that container's displayed children, while subclasses supply row and column positions, the
 * layout update and the resize model. Both lookups recurse into child containers through each
 * child's own layout manager, and the candidate with the highest LayoutData.Priority wins. When
 * nothing below matches, the container itself is returned if it contains the point, otherwise
 * null.
 */
using System.Drawing;

namespace com.quavanex.alsavel.codegen.Dialog.Model
{
  public abstract class DLGLayoutManager
  {
    protected DLGContainer _container;

    public DLGContainer Container
    {
      get { return _container; }
    }

    protected DLGLayoutManager(DLGContainer iContainer)
    {
      _container = iContainer;
    }

    public Point DrawingPosition
    {
      get { return _container.DrawingPosition.Location; }
    }

    public DLGWidget GetSelectedWidget(Point iPos)
    {
      DLGWidget vSelectedWidget = null;
      foreach (DLGWidget vWidget in _container.DisplayedChildren)
      {
        // Fully designed containers are not descended into and are hit tested as single widgets.
        if (vWidget.IsContainer && !(vWidget is DLGFullyDesignedWidget))
        {
          DLGContainer vContainer = (DLGContainer)vWidget;
          DLGWidget vSubSelectedWidget = vContainer.LayoutManager.GetSelectedWidget(iPos);
          if (vSubSelectedWidget != null)
          {
            // Strict greater-than keeps the earlier candidate on equal priority: children with
            // priorities 2, 5, 5 give the first widget of priority 5.
            if (vSelectedWidget == null || vSubSelectedWidget.LayoutData.Priority > vSelectedWidget.LayoutData.Priority)
            {
              vSelectedWidget = vSubSelectedWidget;
            }
          }
        }
        else
        {
          if (vWidget.LayoutData.Contains(iPos))
          {
            if (vSelectedWidget == null || vWidget.LayoutData.Priority > vSelectedWidget.LayoutData.Priority)
            {
              vSelectedWidget = vWidget;
            }
          }
        }
      }
      // The container is only a fallback, so any matching descendant takes precedence whatever its
      // priority.
      if (vSelectedWidget == null)
      {
        if (_container.LayoutData.Contains(iPos))
          vSelectedWidget = _container;
      }
      return vSelectedWidget;
    }

    public DLGContainer FindContainer(Point iPos)
    {
      DLGContainer vSelectedContainer = null;
      foreach (DLGWidget vWidget in _container.DisplayedChildren)
      {
        // There is no else branch, so leaf widgets and fully designed containers are skipped
        // entirely and only containers can be returned.
        if (vWidget.IsContainer && !(vWidget is DLGFullyDesignedWidget))
        {
          DLGContainer vContainer = (DLGContainer)vWidget;
          DLGContainer vSubSelectedContainer = vContainer.LayoutManager.FindContainer(iPos);
          if (vSubSelectedContainer != null)
          {
            if (vSelectedContainer == null || vSubSelectedContainer.LayoutData.Priority > vSelectedContainer.LayoutData.Priority)
            {
              vSelectedContainer = vSubSelectedContainer;
            }
          }
        }
      }
      if (vSelectedContainer == null)
      {
        if (_container.LayoutData.Contains(iPos))
          vSelectedContainer = _container;
      }
      return vSelectedContainer;
    }

    public abstract int[] DrawingRowsPositions
    {
      get;
    }

    public abstract int[] DrawingColsPositions
    {
      get;
    }

    public abstract void UpdateLayout();

    public abstract DLGGridResizableModel GridResizableModel
    {
      get;
    }
  }
}
