/*
 * Declares two exception types, one carrying no extra data and one carrying an integer error code,
 * which is set to R_OK (0) when none is given.
 */
using System;

namespace stxmlsscsh
{
    public class ATFormatException : System.Exception
    {
        public ATFormatException()
        {
        }
    }

    public class CustomException : Exception
    {
        public int ErrorCode = 0;
        public CustomException()
            : base()
        {
            ErrorCode = (int)cConst.eErrorsDesc.R_OK;
        }
        public CustomException(int errorcode)
            : base()
        {
            ErrorCode = errorcode;
        }
    }

}
