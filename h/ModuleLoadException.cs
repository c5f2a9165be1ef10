/*
 * Define the exception raised when a C++ module fails to load, and a subclass that also carries a
 * second exception thrown while the first was being handled. The subclass keeps that nested
 * exception through serialization by writing and reading it under one key. Its ToString prints the
 * type, the message, the primary exception and the nested exception between marker lines.
 */
using System;
using System.Runtime.Serialization;
using System.Security;

namespace h
{
    [Serializable]
    class ModuleLoadException : Exception
    {
        public const string Nested = "A nested exception occurred after the primary exception that caused" +
                                       " the C++ module to fail to load.\n";

        protected ModuleLoadException(SerializationInfo info, StreamingContext context)
            : base(info, context) {}
	
        public ModuleLoadException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public ModuleLoadException(string message)
            : base(message)
        {
        }
    }

    [Serializable]
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException {
        private const string formatString =
            "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n" +
                                   "\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

        private Exception hs;

        protected ModuleLoadExceptionHandlerException(SerializationInfo info,
                                                      StreamingContext context)
            :
                base(info, context)
        {
            // Reads back the value that GetObjectData stores under "NestedException"; changing the
            // key on only one side would lose the nested exception on deserialization.
            NestedException = (Exception) info.GetValue("NestedException", typeof (Exception));
        }

        public ModuleLoadExceptionHandlerException(string message, Exception innerException,
                                                   Exception nestedException)
            : base(message, innerException)
        {
            NestedException = nestedException;
        }

        public Exception NestedException {
            get { return hs; }
            set { hs = value; }
        }

        public override string ToString()
        {
            // A null inner or nested exception prints as an empty section between its marker lines
            // rather than as missing text.
            string innerExceptionText = InnerException == null ? string.Empty : InnerException.ToString();
            string nestedExceptionText = NestedException == null ? string.Empty :
                                          NestedException.ToString();
            // Fills formatString in order: runtime type, message, primary exception text, nested
            // exception text.
            return string.Format(formatString, GetType(),
                                 Message == null ? string.Empty : Message, innerExceptionText,
                                 nestedExceptionText);

        }

        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // Stores the nested exception after the base data so that the serialization
            // constructor can restore it.
            info.AddValue("NestedException", NestedException, typeof(Exception));
        }
    }
}
