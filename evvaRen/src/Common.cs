// 命名空间_evvaRen.Common：SettingForm.Controls.cs只引用(using)它，其中的类型都未用到
namespace _evvaRen.Common
{
}
