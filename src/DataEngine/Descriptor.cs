/*
 * Plain data holder describing one stored item: a numeric ID, a name, a file name, a date, an
 * unlocked flag, a Windows Forms TreeNode and an untyped Tag. Every property only reads or writes
 * its backing field with no checks, so null names, file names, tags and tree nodes are all
 * accepted.
 */
using System;
using System.Windows.Forms;

namespace DataEngine
{
    public class Descriptor
    {
        private int _id;
        private string _name;
        private string _fileName;
        /// <summary>
        /// Untyped slot, so callers must cast what they read back to the type they stored.
        /// </summary>
        private object _tag;
        private DateTime _date;
        private TreeNode _treeNode;
        private bool _isUnlocked;

        public int ID {
            get
            {
                return _id;
            }
            set {
                _id = value;
            }
        }
        public string Name
        {
            get
            {
                return _name;
            }
            set {
                _name = value;
            }
        }
        public string FileName
        {
            get
            {
                return _fileName;
            }
            set {
                _fileName = value;
            }
        }
        public object Tag
        {
            get
            {
                return _tag;
            }
            set {
                _tag = value;
            }
        }

        public DateTime Date
        {
            get
            {
                return _date;
            }
            set {
                _date = value;
            }
        }

        public TreeNode treeNode
        {
            get
            {
                return _treeNode;
            }
            set {
                _treeNode = value;
            }
        }
       public bool IsUnlocked
        {
            get
            {
                return _isUnlocked;
            }
            set {
                _isUnlocked = value;
            }
        }   

        /// <summary>
        /// Builds display text from a looked-up prefix, the ID, a looked-up separator and the Date
        /// in a looked-up format, so the exact output depends on those lookup entries.
        /// </summary>
        public override string ToString()
        {
            return StringLookup.gh(-2144079721) + ID.ToString() + StringLookup.gh(-2144079713) + Date.ToString(StringLookup.gh(-2144079729));
        }
    }
}
