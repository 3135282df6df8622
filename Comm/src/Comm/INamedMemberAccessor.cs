/*
 * Contract for reading and writing one member's value on a given instance.
 */
namespace Comm
{
    /// <summary>
    /// 按名称读写成员（PropertyAccessor 实现）
    /// </summary>
    public interface INamedMemberAccessor
    {
        object GetValue(object instance);
        void SetValue(object instance, object newValue);
    }
}
