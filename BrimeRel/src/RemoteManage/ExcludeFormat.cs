/*
 * Holds one exclusion entry as three string properties (path, check, item type), each a plain
 * get/set over its own field with no checks.
 */
using Newtonsoft.Json;

namespace BrimeRel.RemoteManage
{
    class ExcludeFormat
    {
        string _path;
        string _check;
        string _itemtype;

        public ExcludeFormat()
        {
        }

        /// <summary>
        /// The itemtype property stores free text; nothing here converts it to or checks it against
        /// these two values.
        /// </summary>
        public enum ExcludeItemType
        { 
            file,
            folder
        }

        public string path
        {
            get { return _path; }
            set { _path = value; }
        }

        public string check
        {
            get { return _check; }
            set { _check = value; }
        }

        public string itemtype
        {
            get { return _itemtype; }
            set { _itemtype = value; }
        }

    }
}
