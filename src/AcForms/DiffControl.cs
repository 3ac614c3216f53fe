using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Lorvolin.Bus.AdminConsole.AcForms
{
    /// <summary>
    /// The readable copies of a camera's setting data (lines TAG,"value") that the settings
    /// comparison works on, and the difference of two setting texts.
    /// </summary>
    public class DiffControl
    {
        /// <summary>
        /// Writes the setting text to &lt;folder&gt;/&lt;file name without extension&gt;.txt,
        /// after a first line "IP=&lt;address&gt;" naming the device.
        /// </summary>
        public void SaveCGIFile(string ipAddress, string setData, string folder, string fileName)
        {
            string path = Path.Combine(folder, Path.GetFileNameWithoutExtension(fileName) + ".txt");
            File.WriteAllText(path, "IP=" + ipAddress + "\r\n" + setData, Encoding.UTF8);
        }

        /// <summary>
        /// The tags whose value differs between the two setting texts (or that only the second
        /// has), each with its value in the second text, quotes removed.
        /// </summary>
        public Dictionary<string, string> MakeSetdataCGIDiffData(string before, string after)
        {
            Dictionary<string, string> old = ParseSetdata(before);
            Dictionary<string, string> diff = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> item in ParseSetdata(after))
            {
                string value;
                if (!old.TryGetValue(item.Key, out value) || value != item.Value)
                {
                    diff[item.Key] = item.Value;
                }
            }
            return diff;
        }

        private static Dictionary<string, string> ParseSetdata(string text)
        {
            Dictionary<string, string> items = new Dictionary<string, string>();
            foreach (string line in text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int comma = line.IndexOf(',');
                if (0 < comma)
                {
                    items[line.Substring(0, comma).Trim()] = line.Substring(comma + 1).Trim().Trim('"');
                }
            }
            return items;
        }
    }
}
