/*
 * Turns a lambda over a model into a dotted member path by walking the expression tree recursively
 * and unwrapping lambdas and conversions, so x => x.Address.City becomes "Address.City" and x =>
 * x.Items[2].Name, with a list indexer, becomes "Items[2].Name".
 */
using System;
using System.Linq;
using System.Linq.Expressions;

namespace AldeVia.AndroidLibrary.Code
{
    public static class ExpressionExtensions
    {
        public static string GetPropertyName(this Expression expression)
        {
            if (expression is LambdaExpression lamda)
            {
                return GetPropertyName(lamda.Body);
            }

            if (expression is UnaryExpression unary)
            {
                return GetPropertyName(unary.Operand);
            }

            if (expression is MethodCallExpression methodCall)
            {
                object value = null;
                if (methodCall.Arguments?.Any() == true)
                {
                    // Only the first argument is evaluated, by compiling it alone and invoking it
                    // with no parameters, so it must not depend on the lambda's parameter.
                    value = Expression.Lambda(methodCall.Arguments[0]).Compile().DynamicInvoke();
                }
                // Indexer getters are special-name methods and render as owner[value]; other calls
                // render as Name(value) without their target object.
                if (methodCall.Method.IsSpecialName)
                {
                    return $"{GetPropertyName(methodCall.Object)}[{value}]";
                }
                return $"{methodCall.Method.Name}({value})";
            }

            if (expression is MemberExpression memberExpression)
            {
                if (memberExpression.Expression is MemberExpression || memberExpression.Expression is MethodCallExpression)
                {
                    return GetPropertyName(memberExpression.Expression) + "." + memberExpression.Member.Name;
                }

                return memberExpression.Member.Name;
            }

            // Any other node type, such as a bare parameter or a constant, yields an empty string.
            return string.Empty;
        }
    }
}
