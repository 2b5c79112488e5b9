/*
 * Holds a settings file's path and extension as plain strings, and ToString gives the path.
 */
namespace BrireRen.Objects.Settings
{
    public class SettingFile
    {
        private string path;
        public string Path
        {
            get
            {
                return path;
            }
            set
            {
                path = value;
            }
        }

        private string extension;
        public string Extension
        {
            get
            {
                return extension;
            }
            set
            {
                extension = value;
            }
        }

        public SettingFile()
        {
            this.path = "";
            this.extension = "";
        }

        /// <summary>
        /// Only the extension is set here, so path stays null and ToString returns null. The
        /// parameterless constructor instead sets both strings to empty.
        /// </summary>
        public SettingFile(string extension)
        {
            this.Extension = extension;
        }

        public SettingFile(string path, string extension)
        {
            this.Path = path;
            this.Extension = extension;
        }

        public override string ToString()
        {
            return this.path;
        }
    }

}
