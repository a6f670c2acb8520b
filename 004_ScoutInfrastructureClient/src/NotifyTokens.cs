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
            var body = propertyExpression?.Body;
            if (body is UnaryExpression unary)
            {
                body = unary.Operand;
            }

            if (body is MethodCallExpression call && call.Method.IsSpecialName && call.Method.Name == "get_Item")
            {
                return "Item[]";
            }

            return (body as MemberExpression)?.Member.Name ?? string.Empty;
        }
    }
}
