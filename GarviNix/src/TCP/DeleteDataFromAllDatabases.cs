/*
 * Carries a DeleteDatabaseRequestArgs asking for data removal from all databases. The constructor
 * only stores the arguments and uses the parameterless TCPMessage constructor.
 */
using System;
using GarviNix.MFTEnumeration;

namespace GarviNix.TCP
{
    [Serializable]
    public class DeleteDataFromAllDatabases : TCPMessage
    {
        DeleteDatabaseRequestArgs args;

        public DeleteDataFromAllDatabases(DeleteDatabaseRequestArgs deleteArgs)
        {
            args = deleteArgs;
        }

        public DeleteDatabaseRequestArgs DeleteDbRequestArgs
        {
            get { return args; }
            set { args = value; }
        }
    }
}
