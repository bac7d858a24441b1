/*
 * Carries the result of an advance backup command back to the sender. It holds the command type it
 * answers, an untyped response payload, a success flag with an error text, a version string and a
 * list of names. Every member is a plain get/set over its own private field, with no checks, so
 * any field left unset stays null or false.
 */
using System;
using System.Collections.Generic;

namespace GarviNix.TCP
{
    /// <summary>
    /// Class for  information to the seedmachine backup manager for advance backup.
    /// </summary>
    [Serializable]
    public class AdvanceBackupResponse : TCPMessage
    {
        AdvanceCommands _commandtype;
        /// <summary>
        /// This field is typed as object, so whatever payload is stored must itself be serializable
        /// for the message to serialize, and readers have to cast it back.
        /// </summary>
        object _response;

        bool _issucces;
        string _errorsMessage;

        string _vmversion;
        List<string> _simpledblist;


        /// <summary>
        /// Get or Set command type
        /// </summary>
        public AdvanceCommands CommandType
        {
            get
            {
                return  _commandtype;
            }
            set
            {
                _commandtype = value;
            }
        }

        /// <summary>
        /// Get or set the response
        /// </summary>
        public object Response
        {
            get
            {
                return _response;
            }
            set
            {
                _response = value;
            }
        }

        public bool IsSuccess
        {
            get { return _issucces; }
            set { _issucces = value; }
        }
        public string ErrorMessage
        {
            get { return _errorsMessage; }
            set { _errorsMessage = value; }
        }

        public string VMVersion
        {
            get { return _vmversion;}
            set { _vmversion = value; }
        }

        public List<string> SimpleDBList
        {
            get { return _simpledblist; }
            set { _simpledblist = value; }
        }

    }
}
