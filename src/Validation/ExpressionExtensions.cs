using System.Linq.Expressions;
using System.Reflection;

namespace Samurai.Wakizashi.Validation
{
    public static class ExpressionExtensions
    {
        /// <summary>
        /// Gets the property being access by the given expression
        /// </summary>
        /// <example>
        /// <code>
        /// <![CDATA[var class = new MyClass();
        /// class.Validate()
        ///     .That(c => c.MyProperty).IsNotNull();]]>
        /// </code>
        /// </example>
        public static MemberInfo GetProperty<T, TProperty>(this Expression<System.Func<T, TProperty>> expression)
        {
            // Value-type properties cast to object arrive wrapped in a Convert node, so one unary
            // layer is removed first.
            MemberExpression ex = RemoveUnary(expression.Body);
            if (ex != null)
            {
                return ex.Member;
            }
            // Returns null when the lambda body is not a plain member access, e.g. a method call
            // or a nested unary expression.
            return null;
        }

        /// <summary>
        /// Unwraps the given expression
        /// </summary>
        private static MemberExpression RemoveUnary(Expression toUnwrap)
        {
            // Only one unary layer is removed; an operand that is not a member access gives null.
            if (toUnwrap is UnaryExpression)
            {
                return ((UnaryExpression)toUnwrap).Operand as MemberExpression;
            }
            return toUnwrap as MemberExpression;
        }
    }
}
