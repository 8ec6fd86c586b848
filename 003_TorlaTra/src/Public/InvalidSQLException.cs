/*
 * Carries no message or data of its own; only its type tells it apart from other exceptions.
 */
using System;

namespace TorlaTra.Public
{
	public class InvalidSQLException : Exception
	{
		public InvalidSQLException()
		{
		}
	}
}
