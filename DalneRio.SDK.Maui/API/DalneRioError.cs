/*
 * Carries an integer error code and a message as event arguments for ad failure events.
 */
using System;

namespace DalneRio.API
{
    public class DalneRioError : EventArgs
    {
        public DalneRioError(int errorCode, string message)
        {
            ErrorCode = errorCode;
            Message = message;
        }

        public int ErrorCode { get; }
        public string Message { get; }
    }
}
