/*
 * Builds key-value text one pair per line, skipping a pair whose value is null or empty and adding
 * a newline only between pairs: Append("a","1") then Append("b","") then Append("c","3") gives "a:
 * 1" and "c: 3" on two lines.
 */
using System;
using System.Text;

namespace Assets.Platforms.Dalvevio.Logging
{
    public class LogContextBuilder
    {
        private readonly StringBuilder mStringBuilder = new StringBuilder();

        public void Append(string key, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            if (this.mStringBuilder.Length > 0)
            {
                this.mStringBuilder.Append(Environment.NewLine);
            }
            this.mStringBuilder.AppendFormat("{0}: {1}", key, value);
        }

        public override string ToString()
        {
            return mStringBuilder.ToString();
        }
    }
}
