namespace ServiceCore
{
    /// <summary>
    /// A command line as one text: the command, quoted when it holds a space, then a space and the
    /// arguments as they are.
    /// </summary>
    public class CommandLine
    {
        public string Command { get; private set; }
        public string Arguments { get; private set; }

        public CommandLine(string command, string arguments)
        {
            this.Command = command;
            this.Arguments = arguments;
        }

        /// <summary>
        /// A leading quote runs to the next quote; otherwise the command ends at the first space.
        /// </summary>
        public CommandLine(string commandLine)
        {
            int start = commandLine.StartsWith("\"") ? 1 : 0;
            int end = commandLine.IndexOf(start == 1 ? '"' : ' ', start);
            if (end < 0)
            {
                end = commandLine.Length;
            }
            this.Command = commandLine.Substring(start, end - start);
            string rest = commandLine.Substring(System.Math.Min(end + start, commandLine.Length));
            this.Arguments = rest.StartsWith(" ") ? rest.Substring(1) : rest;
        }

        public override string ToString()
        {
            string command = this.Command.Contains(" ") ? "\"" + this.Command + "\"" : this.Command;
            return string.IsNullOrEmpty(this.Arguments) ? command : command + " " + this.Arguments;
        }
    }
}
