/*
 * Defines NwiException, an ApplicationException that can carry a numeric error code read through
 * ErrorCode. Its two subclasses, InvalidStreamException and NwiArgumentException, pass every
 * constructor straight through to it.
 */
using System;

namespace CyleDor.Foundation.Network.NWI
{
	public class NwiException : ApplicationException
	{
		/// <summary>
		/// Stays 0 when the exception is built with a constructor that takes no errorCode.
		/// </summary>
		private uint m_errorCode;

		public NwiException()
		{
		}

		public NwiException(string message) : base(message)
		{
		}

		/// <summary>
		/// Only the code is set here, so Message is the default ApplicationException text.
		/// </summary>
		public NwiException(uint errorCode)
		{
			this.m_errorCode = errorCode;
		}

		public NwiException(string message, uint errorCode) : base(message)
		{
			this.m_errorCode = errorCode;
		}

		public uint ErrorCode
		{
			get 
			{
				return m_errorCode;
			}
		}

	}

	public class InvalidStreamException : NwiException 
	{
		public InvalidStreamException()
		{
		}

		public InvalidStreamException(string message) : base(message)
		{
		}

		public InvalidStreamException(uint errorCode) : base(errorCode)
		{
		}

		public InvalidStreamException(string message, uint errorCode) : base(message, errorCode)
		{
		}
	}

	public class NwiArgumentException : NwiException
	{
		public NwiArgumentException()
		{
		}

		public NwiArgumentException(string message) : base(message)
		{
		}

		public NwiArgumentException(uint errorCode) : base(errorCode)
		{
		}

		public NwiArgumentException(string message, uint errorCode) : base(message, errorCode)
		{
		}

	}
}
