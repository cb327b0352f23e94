/*
 * Serializable controller state made of a name, descriptions, a selected index and the items told
 * about index changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

#region UIControllerPiece
[Serializable]
public struct UIControllerPiece
{
    [SerializeField]
    public string name;
    [SerializeField]
    public List<string> desc;

    [SerializeField]
    private int _selectedIndex;
    [SerializeField]
    public List<UIControllerItem> itemList;

    public UIControllerPiece(string name)
    {
        this.name = name;
        this.desc = new List<string>();
        this._selectedIndex = 0;
        itemList = new List<UIControllerItem>();
    }

    public int selectedIndex
    {
        get { return _selectedIndex; }
        set
        {
            // Setting the same index again sends no notification.
            if (_selectedIndex == value)
                return;

            int last = _selectedIndex ;
            _selectedIndex = value;
			// A negative index is stored but not sent to the items. For example, going from 0 to 2
			// calls OnSelectedChanged(0, 2) on each non-null item.
			if(_selectedIndex < 0)
				return;
			
            // A default-constructed struct has a null itemList, so this check is needed.
            if (itemList != null)
            {
                foreach (UIControllerItem con in itemList)
                {
                    if(con != null)
                        con.OnSelectedChanged(last, value);
                }
                    
            }
        }
    }
}
#endregion
