/*
 * Carries two exceptions at once: the primary failure as InnerException and a later one as
 * NestedException. ToString lays out the type, the message and both exceptions between start and
 * end markers, turning missing parts into empty text. GetObjectData stores NestedException under a
 * fixed name, and the protected constructor reads it back under the same name, so the two names
 * must stay in step.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;

namespace c
{
	[Serializable]
	internal class ModuleLoadExceptionHandlerException : ModuleLoadException
	{
		/// <summary>
		/// Placeholders are 0 for the type, 1 for the message, 2 for the primary exception text and
		/// 3 for the nested exception text; ToString passes the same text inline.
		/// </summary>
		private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

		private Exception nestedException;

		public Exception NestedException
		{
			get
			{
				return this.nestedException;
			}
			set
			{
				this.nestedException = value;
			}
		}

		protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			this.nestedException = (Exception)info.GetValue("NestedException", typeof(Exception));
		}

		public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException) : base(message, innerException)
		{
			this.nestedException = nestedException;
		}

		public override string ToString()
		{
			string nestedException;
			string innerException;
			// A null InnerException or nestedException contributes an empty string, so the start
			// and end markers still appear around an empty section.
			if (base.InnerException == null)
			{
				innerException = string.Empty;
			}
			else
			{
				innerException = base.InnerException.ToString();
			}
			if (this.nestedException == null)
			{
				nestedException = string.Empty;
			}
			else
			{
				nestedException = this.nestedException.ToString();
			}
			object[] type = new object[] { base.GetType(), null, null, null };
			string str = (base.Message == null ? string.Empty : base.Message);
			type[1] = str;
			type[2] = (innerException == null ? string.Empty : innerException);
			type[3] = (nestedException == null ? string.Empty : nestedException);
			return string.Format("\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n", type);
		}

		[SecurityCritical]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("NestedException", this.nestedException, typeof(Exception));
		}
	}
}
