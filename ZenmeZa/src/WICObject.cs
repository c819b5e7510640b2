using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Microsoft.TeamFoundation.WorkItemTracking.Client;

using WIManager;

namespace ZenmeZa {
  /// <summary>
  /// Kinds of node in the tree. Every node is a work item of the database.
  /// </summary>
  public enum WICObjType {
    DBObj = 1
  }
  /// <summary>
  /// The children of a node, in sibling order.
  /// </summary>
  public class WICObjectList : List<WICObject> {
  }
  /// <summary>
  /// A node inserted into the tree or removed from it, with its children.
  /// </summary>
  public class WICObjectHierarchyEventArgs : EventArgs {
    private WICObject m_WIC;
    private bool      m_Insert;
    public WICObjectHierarchyEventArgs(WICObject wic, bool insert) {
      m_WIC    = wic;
      m_Insert = insert;
    }
    public WICObject WIC {
      get { return m_WIC; }
    }
    public bool Insert {
      get { return m_Insert; }
    }
  }
  public delegate void WICObjectHierarchyEventHandler(object sender, WICObjectHierarchyEventArgs e);

  /// <summary>
  /// One node of the work item hierarchy held by the main window. Until the save, this tree is
  /// the truth: the order of Children is the sibling order, and Previous and Next come from the
  /// parent's list. Moves only change the lists; the save writes ParentWI, FirstChildWI and NextWI
  /// from them.
  /// </summary>
  public class WICObject {
    // Private members
    private WINetworkModel m_NetModel;
    private WICObjType     m_Type;
    private WorkItem       m_WI;
    private WICObject      m_Parent;
    private WICObjectList  m_Children = new WICObjectList();
    private TreeNode       m_TN;
    private bool           m_Expanded;
    private bool           m_ChildrenLoaded;
    private bool           m_TextFiltered;
    private bool           m_DirtyState;

    // Raised on this node and on every ancestor, so the root hears about all the tree.
    public event WICObjectHierarchyEventHandler HierarchyChanged;

    // Constructor
    public WICObject(WINetworkModel netmodel, WICObjType type, WorkItem wi) {
      m_NetModel = netmodel;
      m_Type = type;
      m_WI = wi;
      // A new item has no children on the server: all of them are added here.
      m_ChildrenLoaded = wi.Id == 0;
    }

    // Public Properties
    public WorkItem WI {
      get { return m_WI; }
    }
    public WICObjType Type {
      get { return m_Type; }
    }
    public WICObject Parent {
      get { return m_Parent; }
    }
    public WICObjectList Children {
      get { return m_Children; }
    }
    public WICObject Previous {
      get {
        int index = Index;
        return index > 0 ? m_Parent.m_Children[index - 1] : null;
      }
    }
    public WICObject Next {
      get {
        int index = Index;
        return index != -1 && index + 1 < m_Parent.m_Children.Count ? m_Parent.m_Children[index + 1] : null;
      }
    }
    public TreeNode TN {
      get { return m_TN; }
      set {
        // Dropping the node takes it out of the tree view. The children's nodes went with it, so
        // they are dropped too and built again when the node shows again.
        if (value == null && m_TN != null) {
          m_TN.Remove();
          foreach (WICObject child in m_Children) {
            child.TN = null;
          }
        }
        m_TN = value;
      }
    }
    public bool Expanded {
      get { return m_Expanded; }
      set { m_Expanded = value; }
    }
    public bool ChildrenLoaded {
      get { return m_ChildrenLoaded; }
    }
    public bool TextFiltered {
      get { return m_TextFiltered; }
      set { m_TextFiltered = value; }
    }
    /// <summary>
    /// Whether the main window counts this node in its dirty counter.
    /// </summary>
    public bool DirtyState {
      get { return m_DirtyState; }
      set { m_DirtyState = value; }
    }

    // Private Properties
    private int Index {
      get { return m_Parent == null ? -1 : m_Parent.m_Children.IndexOf(this); }
    }

    // public methods
    public void LoadChildren() {
      if (m_ChildrenLoaded) {
        return;
      }
      m_ChildrenLoaded = true;
      // The model follows FirstChildWI and NextWI, as the work items in memory hold them.
      foreach (WorkItem wi in m_NetModel.WIGetChildren(m_WI)) {
        Append(new WICObject(m_NetModel, WICObjType.DBObj, wi));
      }
    }
    public void AddChild(WICObject wic) {
      // The children already on the server come first, so the new one is the last.
      LoadChildren();
      Append(wic);
    }
    /// <summary>
    /// Takes the node and its children out of the tree. The save rewrites the old parent and
    /// siblings from the tree, but no longer reaches this item, so the model clears its ParentWI
    /// and NextWI and keeps it to be saved with the database. A new item is simply dropped.
    /// </summary>
    public void Remove() {
      TN = null;
      WICObject parent = m_Parent;
      if (parent == null) {
        return;
      }
      parent.m_Children.Remove(this);
      m_Parent = null;
      parent.OnHierarchyChanged(new WICObjectHierarchyEventArgs(this, false));
      if (m_WI.Id != 0) {
        m_NetModel.UnlinkWorkItem(m_WI, WINetworkModel.WMAction.WMA_TORECYCLE);
      }
    }
    public bool MoveToFirst() {
      return MoveTo(0);
    }
    public bool MoveToPrevious() {
      return MoveTo(Index - 1);
    }
    public bool MoveToNext() {
      return MoveTo(Index + 1);
    }
    public bool MoveToLast() {
      return MoveTo(m_Parent == null ? -1 : m_Parent.m_Children.Count - 1);
    }
    public bool IsFiltered(bool recurse) {
      if (!m_TextFiltered) {
        return false;
      }
      // With recurse the node stays while any descendant passes the title filter.
      if (recurse) {
        foreach (WICObject child in m_Children) {
          if (!child.IsFiltered(true)) {
            return false;
          }
        }
      }
      return true;
    }
    public bool IsDirtyRecursive(bool recurse) {
      if (m_WI.IsDirty) {
        return true;
      }
      if (recurse) {
        foreach (WICObject child in m_Children) {
          if (child.IsDirtyRecursive(true)) {
            return true;
          }
        }
      }
      return false;
    }

    // private methods
    private void Append(WICObject wic) {
      wic.m_Parent = this;
      m_Children.Add(wic);
      OnHierarchyChanged(new WICObjectHierarchyEventArgs(wic, true));
    }
    private bool MoveTo(int index) {
      // False when there is no parent, the place is out of the list or the node is already there.
      int current = Index;
      if (current == -1 || index < 0 || index >= m_Parent.m_Children.Count || index == current) {
        return false;
      }
      m_Parent.m_Children.RemoveAt(current);
      m_Parent.m_Children.Insert(index, this);
      return true;
    }
    private void OnHierarchyChanged(WICObjectHierarchyEventArgs e) {
      if (HierarchyChanged != null) {
        HierarchyChanged(this, e);
      }
      if (m_Parent != null) {
        m_Parent.OnHierarchyChanged(e);
      }
    }
  }
}
