/*
 * Event-argument types that carry a ListView item and a sub-item column index, with an end-of-edit
 * variant that adds editable display text and a cancel flag.
 */
using System;
using System.Windows.Forms;

namespace DraveLia
{
    #region ListView Support Classes

    public class SubItemEventArgs : EventArgs
    {
        private ListViewItem _item;
        private int _subItemIndex = -1;

        public SubItemEventArgs(ListViewItem item, int subItem)
        {
            _subItemIndex = subItem;
            _item = item;
        }

        public int SubItem
        {
            get { return _subItemIndex; }
        }

        public ListViewItem Item
        {
            get { return _item; }
        }
    }

    public class SubItemEndEditingEventArgs : SubItemEventArgs
    {
        #region Private Data

        private string _text = String.Empty;
        /// <summary>
        /// The default true is always replaced by the constructor's cancel argument, so a handler
        /// sees what the raiser passed and can flip it.
        /// </summary>
        private bool _cancel = true;
        #endregion

        /// <summary>
        /// Item and sub-item index go to the base class; only the text and cancel flag are stored
        /// here.
        /// </summary>
        public SubItemEndEditingEventArgs(ListViewItem item, int subItem, string display, bool cancel) :
            base(item, subItem)
        {
            _text = display;
            _cancel = cancel;
        }

        #region Public Properties

        public string DisplayText
        {
            get { return _text; }
            set { _text = value; }
        }

        public bool Cancel
        {
            get { return _cancel; }
            set { _cancel = value; }
        }

        #endregion
    }
    #endregion
}
