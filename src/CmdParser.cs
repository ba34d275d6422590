/*
 * Splits a command line into groups of values, each keyed by the slash-prefixed switch before it
 * and stored as a string array in a case-insensitive dictionary; values that come before any
 * switch go under DEFAULT_KEY. The indexer reads and writes these groups, and ToString rebuilds a
 * command line from them with the default group first.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Viewer
{
    // Класс для парсинга аргументов командной строки
    public class CmdParser
    {
        /// <summary>
        /// Key for values that come before the first switch; switches keep their leading slash, so
        /// they never collide with it.
        /// </summary>
        public const string DEFAULT_KEY = "null";
        private readonly Dictionary<string, string[]> commands;
        /// <summary>
        /// Walks args once, collecting plain values into currentArgs until the next slash token
        /// closes the group; for example, "a.fpx /p XYZ" gives DEFAULT_KEY → [a.fpx] and /p →
        /// [XYZ], and a repeated switch replaces its earlier group.
        /// </summary>
        public CmdParser(string[] args) : this()
        {
            string lastCmd = DEFAULT_KEY;
            var currentArgs = new List<string>();

            foreach (string arg in args)
            {
                if (arg.Length > 0 && arg[0] == '/')
                {
                    // Сохраняем предыдущую команду, если она есть
                    if (lastCmd != null && currentArgs.Count > 0)
                    {
                        // ToArray copies the list, so clearing currentArgs below leaves the stored
                        // group intact.
                        this[lastCmd] = currentArgs.ToArray();
                    }

                    // Начинаем новую команду
                    lastCmd = arg;
                    currentArgs.Clear();
                }
                else
                {
                    currentArgs.Add(arg);
                }
            }

            // Сохраняем последнюю команду
            if (lastCmd != null)
            {
                // The final group is stored even when empty, so a trailing /p with no values still
                // makes HasCommand("/p") true.
                this[lastCmd] = currentArgs.ToArray();
            }
        }

        public CmdParser()
        {
            // OrdinalIgnoreCase makes /P and /p the same switch.
            commands = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
        }

        public string[] this[string cmd]
        {
            // A missing key gives null instead of throwing, which lets callers test for an absent
            // group.
            get => commands.ContainsKey(cmd) ? commands[cmd] : null;
            set => commands[cmd] = value;
        }

        public bool HasCommand(string cmd)
        {
            return commands.ContainsKey(cmd);
        }

        public override string ToString()
        {
            // Воссоздаем командную строку из распарсенных команд
            StringBuilder sb = new StringBuilder();

            // Добавляем исполняемый файл
            sb.Append("Viewer.exe");

            // Добавляем команды в правильном порядке
            if (this[DEFAULT_KEY] != null)
            {
                foreach (string arg in this[DEFAULT_KEY])
                {
                    // Values containing a space are quoted so the rebuilt line splits back into
                    // the same tokens; for example, my report.fpx becomes "my report.fpx".
                    if (arg.IndexOf(" ") >= 0)
                        sb.Append($" \"{arg}\"");
                    else
                        sb.Append(" " + arg);
                }
            }

            // Добавляем остальные команды
            foreach (var kvp in commands)
            {
                // The default group was already written first, without a switch name, so it is
                // skipped here.
                if (kvp.Key == DEFAULT_KEY) continue;

                if (kvp.Key.IndexOf(" ") >= 0)
                    sb.Append($" \"{kvp.Key}\"");
                else
                    sb.Append(" " + kvp.Key);

                if (kvp.Value != null)
                {
                    foreach (string arg in kvp.Value)
                    {
                        if (arg.IndexOf(" ") >= 0)
                            sb.Append($" \"{arg}\"");
                        else
                            sb.Append(" " + arg);
                    }
                }
            }

            return sb.ToString();
        }
    }
}
