/*
 * Exception carrying a user-facing validation message. Only the third constructor records the
 * failing field in Campo; the other two leave it null.
 */
using System;

namespace garlaVia
{
    public class ValidationException : Exception
    {
        public ValidationException(string mensage) : base(mensage)
        {

        }

        public ValidationException(string mensage, Exception ex) : base(mensage, ex)
        {

        }

        public ValidationException(string mensage, ValidationExceptionFieldType campo) : base(mensage)
        {
            Campo = campo;
        }

        public ValidationExceptionFieldType? Campo { get; }
    }
}
