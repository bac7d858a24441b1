using System;
using System.Collections.Generic;
using Client.Utility;

namespace BriveDor.ViewModels.EVSOperations
{
    /// <summary>
    /// Carries the operation and its item path as AsyncState. The wait and completion members throw
    /// NotSupportedException, so callers may read only AsyncState and IsSuccess.
    /// </summary>
    public class CallBackResult : IAsyncResult
    {
        private GlobalOperation _globalOp;
        private string _itemPath;
        public CallBackResult(GlobalOperation globalOp, string itemPath)
        {
            _globalOp = globalOp;
            _itemPath = itemPath;
        }

        public object AsyncState
        {
            // Each call returns a new list ordered as operation first, item path second.
            get { return new List<object>() { _globalOp, _itemPath }; }
        }

        public System.Threading.WaitHandle AsyncWaitHandle
        {
            get { throw new NotSupportedException(); }
        }

        public bool CompletedSynchronously
        {
            get { throw new NotSupportedException(); }
        }

        public bool IsCompleted
        {
            get { throw new NotSupportedException(); }
        }

        public bool IsSuccess { get; set; }
    }
}
