using System;
using System.Linq.Expressions;

namespace Scout.Infrastructure.Client
{
    /// <summary>
    /// Property names for change notifications, taken from an expression on the model type so that
    /// renaming a property renames its notifications.
    /// </summary>
    public static class NotifyTokens
    {
        /// <summary>
        /// The name of the member in <c>m => m.Name</c>; an indexer (<c>m => m[null]</c>) gives
        /// "Item[]", the name WPF bindings listen on for indexer changes.
        /// </summary>
        public static string ObjectModelPropertyName<T>(Expression<Func<T, object>> propertyExpression)
        {
            if (Unwrap(propertyExpression) is MethodCallExpression call && call.Method.IsSpecialName && call.Method.Name == "get_Item")
            {
                return "Item[]";
            }

            return MemberName(propertyExpression);
        }

        /// <summary>
        /// The name of the member in <c>() => Name</c> or <c>m => m.Name</c>; empty for anything else.
        /// </summary>
        public static string MemberName(LambdaExpression propertyExpression)
        {
            return (Unwrap(propertyExpression) as MemberExpression)?.Member.Name ?? string.Empty;
        }

        // A value-type member comes wrapped in a conversion to object.
        private static Expression Unwrap(LambdaExpression propertyExpression)
        {
            var body = propertyExpression?.Body;
            return body is UnaryExpression unary ? unary.Operand : body;
        }
    }
}
