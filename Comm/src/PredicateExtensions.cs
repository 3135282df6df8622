/*
 * Builds LINQ predicate expressions that can be combined piece by piece, starting from True for
 * And chains or False for Or chains.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

public static class PredicateExtensions
{

    public static Expression<Func<T, bool>> True<T>() { return f => true; }

    public static Expression<Func<T, bool>> False<T>() { return f => false; }



    public static Expression<Func<T, bool>> Or<T>(this Expression<Func<T, bool>> expression1,

    Expression<Func<T, bool>> expression2)

    {

        // Rebinds expression2 to expression1's parameter through an Invoke node, so the combined
        // lambda has a single parameter.
        var invokedExpression = Expression.Invoke(expression2, expression1.Parameters.Cast<Expression>());

        // Expression.Or is the non-short-circuiting operator, so a compiled predicate evaluates
        // both sides.
        return Expression.Lambda<Func<T, bool>>
              (Expression.Or(expression1.Body, invokedExpression), expression1.Parameters);
    }

    public static Expression<Func<T, bool>> And<T>(this Expression<Func<T, bool>> expression1,

    Expression<Func<T, bool>> expression2)

    {

        var invokedExpression = Expression.Invoke(expression2, expression1.Parameters.Cast<Expression>());

        // Likewise Expression.And evaluates both sides even when the first is false.
        return Expression.Lambda<Func<T, bool>>
              (Expression.And(expression1.Body, invokedExpression), expression1.Parameters);
    }

}
