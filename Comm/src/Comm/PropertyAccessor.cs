/*
 * Defines two status enums and a generic accessor that reads and writes one named property. The
 * accessor binds delegates once to the property's getter and setter instead of making a reflection
 * call on each access. T must be the property's declaring type and P its exact type, or creating
 * the delegates fails in the constructor.
 */
namespace Comm
{
    using System;
    using System.Reflection;
    using System.Linq.Expressions;

    public class Enums
    {
        /// <summary>
        /// Values run from 0 in declared order, so 已发货 is 11. The same names in BStatus carry other
        /// numbers (已完成 is 9 here and 1 there), so the two enums cannot be converted by integer
        /// value.
        /// </summary>
        public enum TStatus
        {
            /// <summary>
            /// 等待工艺审核
            /// </summary>
            等待工艺审核 = 0,
            /// <summary>
            /// 工艺审核不通过
            /// </summary>
            工艺审核不通过,
            /// <summary>
            /// 未确认
            /// </summary>
            未确认,
            /// <summary>
            /// 已确认
            /// </summary>
            已确认,
            /// <summary>
            /// 等待价格审核
            /// </summary>
            等待价格审核,
            /// <summary>
            /// 价格审核不通过
            /// </summary>
            价格审核不通过,
            未扣款,
            已扣款,
            批次生产中,
            已完成,
            已包装,
            已发货,            
        }

        /// <summary>
        /// 定义Bstatus状态
        /// </summary>
        public enum BStatus
        {
            批次生产中 = 0,
            已完成,
            已包装,
            已发货,
        }
    }

    class PropertyAccessor<T, P> : INamedMemberAccessor
    {

        private Func<T, P> GetValueDelegate;
        private Action<T, P> SetValueDelegate;
        public Type FieldType { get; set; }

        public PropertyAccessor(Type type, string propertyName)
        {
            // If no public property has this name, both delegates and FieldType stay null, and a
            // later GetValue throws NullReferenceException.
            PropertyInfo myFieldInfo = type.GetProperty(propertyName);
            if (myFieldInfo != null)
            {
                FieldType = myFieldInfo.PropertyType;
                GetValueDelegate = (Func<T, P>)Delegate.CreateDelegate(typeof(Func<T, P>), myFieldInfo.GetGetMethod());
                // A property without a public setter leaves SetValueDelegate null; SetValue then
                // fails inside its try and does nothing.
                MethodInfo setMethod = myFieldInfo.GetSetMethod();
                if (setMethod != null)
                    SetValueDelegate = (Action<T, P>)Delegate.CreateDelegate(typeof(Action<T, P>), setMethod);
            }
        }

        public object GetValue(object instance)
        {
            return GetValueDelegate((T)instance);
        }

        public void SetValue(object instance, object newValue)
        {
            try
            {
                // Null is never assigned: for a reference P the check skips it, and for a
                // value-type P unboxing null throws. Every failure, including a value of the wrong
                // type, is swallowed, so callers get no sign that the write did not happen.
                if ((P)newValue != null)
                    SetValueDelegate((T)instance, (P)newValue);
            }
            catch (Exception)
            {
            }
        }
    }
}
