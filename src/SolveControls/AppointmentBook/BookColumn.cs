/*
 * Immutable name and id pair for a book column; both values are fixed by the constructor and
 * exposed read-only.
 */
namespace BrireRen.SolveControls.AppointmentBook
{
    public class BookColumn
    {
        private int id;
        private string name;

        public BookColumn(string name, int id)
        {
            this.id = id;
            this.name = name;
        }

        public string Name
        {
            get { return name; }
        }
        public int Id
        {
            get { return id; }
        }
    }
}
