using System;
using System.Linq.Expressions;

namespace Ishtar
{
    /// <summary>
    /// A failed check is traced as an error with its expression and the caller goes on; nothing
    /// is thrown.
    /// </summary>
    public static class Assert
    {
        public static void IsTrue(Expression<Func<bool>> condition)
        {
            if (!condition.Compile()())
            {
                Tracer.WriteError("Assertion failed: " + condition.Body);
            }
        }

        public static void IsNotNull<T>(Expression<Func<T>> value)
        {
            if (null == value.Compile()())
            {
                Tracer.WriteError("Assertion failed, null: " + value.Body);
            }
        }

        public static void InvalidArgument()
        {
            Tracer.WriteError("Assertion failed: invalid argument\n" + Environment.StackTrace);
        }
    }
}
