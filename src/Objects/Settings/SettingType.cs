/*
 * The kinds of value a setting can take, from text and passwords to files.
 */
namespace BrireRen.Objects.Settings
{
    public enum SettingType
    {
        String,
        Password,
        Boolean,
        Integer,
        List,
        File
    }
}
