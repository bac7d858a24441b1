/*
 * Wraps a DBReadResponse from GarviNix.LDB as a TCPMessage. The constructor only stores it,
 * leaving everything else to the parameterless base constructor.
 */
using System;
using GarviNix.LDB;

namespace GarviNix.TCP
{
    [Serializable]
    public class DBReadResponseCommand : TCPMessage
    {
        DBReadResponse _readresponse;

        public DBReadResponseCommand(DBReadResponse response)
        {
            _readresponse = response;
        }

        public DBReadResponse ReadResponse
        {
            get
            {
                return _readresponse;
            }
            set
            {
                _readresponse = value;
            }
        }
        
    }
}
