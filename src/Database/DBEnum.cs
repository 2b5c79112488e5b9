/*
 * Maps a row of the Enum table, with a type, name, integer value and text for each entry, through
 * DBTable and DBField attributes.
 */
namespace BrireRen.Database
{
    [DBTable("Enum")]
    public class DBEnum : DBRow
    {
        [DBField("Type")]
        public string Type;
        [DBField("Name")]
        public string Name;
        [DBField("Value")]
        public int Value;
        [DBField("Text")]
        public string Text;

        public DBEnum() { }
    }
}
