// The start: plays Unity's part for the game's scripts. It registers the scenes, loads Boot (which
// loads the maps and then Main), then reads commands, one a line, until `quit` or the input's end.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            return Run(args, Console.In, Console.Out);
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Engine.Out = output;
            string prefs = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--cohort":
                        DalmevanSauce.PlayerCohort = args[i + 1];
                        break;
                    case "--prefs":
                        prefs = args[i + 1];
                        break;
                    case "--devmode":
                        Scenes.devMode = (DEVMODE)Enum.Parse(typeof(DEVMODE), args[i + 1], true);
                        break;
                    default:
                        output.WriteLine("usage: Host [--cohort NAME] [--prefs FILE] [--devmode UI|TESTMAP]");
                        return 2;
                }
            }
            if (prefs != null)
            {
                PlayerPrefs.Load(prefs);
                // Only an approved purchase gives these, and the store approves no run that a person starts.
                PlayerPrefs.DeleteKey("ReviveLife");
                PlayerPrefs.DeleteKey("DalmevanPremium");
            }

            Scenes.Register();
            SceneManager.LoadScene("Boot");
            // Boot waits for its fade (4 s for the new loading screen) before Main is loaded.
            for (int frame = 0; frame < 600 && Engine.ActiveScene != "Main"; frame++)
                Engine.Step(1f / 60f);
            Commands.Wait(0.1f);

            string line;
            while ((line = input.ReadLine()) != null && line.Trim() != "quit")
                Commands.Run(line);

            PlayerPrefs.Save();
            return 0;
        }
    }
}
