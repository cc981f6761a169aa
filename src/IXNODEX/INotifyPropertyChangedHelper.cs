/*
 * Raises PropertyChanged for a property named by a lambda such as () => Name. The property name
 * comes from the expression, and the sender is the object the lambda captured.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace IXNODEX
{
  public static class INotifyPropertyChangedHelper
  {
    public static void Raise<T>(this PropertyChangedEventHandler handler, Expression<Func<T>> propertyExpression)
    {
      if (handler == null) return;
      MemberExpression memberExpression = null;
      ConstantExpression constantExpression = null;

      memberExpression = propertyExpression.Body as MemberExpression;
      if (memberExpression == null) throw new ArgumentException("'propertyExpression' should be a member expression");

      // Only a member read directly off a captured constant is accepted, which is how a lambda
      // written inside the class refers to this; a nested access such as a.b.C is rejected.
      constantExpression = memberExpression.Expression as ConstantExpression;
      if (constantExpression == null) throw new ArgumentException("'propertyExpression' body should be a constant expression");

      // Compiling and invoking that constant expression yields the instance passed as sender.
      var unaryExpression = Expression.Lambda(memberExpression.Expression);
      var sender = unaryExpression.Compile().DynamicInvoke();
      var propertyChangedArgs = new PropertyChangedEventArgs(memberExpression.Member.Name);

      handler(sender, propertyChangedArgs);
    }
  }
}
