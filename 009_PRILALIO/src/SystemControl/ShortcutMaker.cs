using System;
using System.Reflection;
using System.IO;
using IWshRuntimeLibrary;

namespace PRILALIO.SystemControl
{
    public class ShortcutMaker
    {
        private static WshShell m_s_wshShell = null;

        public ShortcutMaker()
        {

        }

        public static bool CreateStartShortcut()
        {
            bool op_success = false;
            //Create the shell instance if necessary
            if(m_s_wshShell == null)
                m_s_wshShell = new WshShell();
            try
            {
                //Get the fullpath the executable
                string program_path = Assembly.GetExecutingAssembly().Location;
                // The shortcut is named after the assembly file, so "App.exe" gives "App.lnk" and
                // a later call replaces that same link.
                string name_no_ext = Path.GetFileNameWithoutExtension(program_path);

                //Figure out the Start folder
                object path = "Startup";
                //Form the full path to the startup folder
                string shortcut_full_path = Path.Combine(m_s_wshShell.SpecialFolders.Item(ref path).ToString(),
                    name_no_ext + ".lnk");

                //Remove the shortcut is already exists
                if (File.Exists(shortcut_full_path))
                    File.Delete(shortcut_full_path);

                //Create the shortcut
                IWshShortcut link = (IWshShortcut)m_s_wshShell.CreateShortcut(shortcut_full_path);
                link.TargetPath = program_path;
                // The working directory is the executable's own folder, not the folder the logon
                // process starts in.
                link.WorkingDirectory = Path.GetDirectoryName(program_path);
                link.Save();

                op_success = true;
            }
            catch(Exception)
            {
                // Any failure, including a failed delete or save, is reported only as false.
                op_success = false;
            }
            finally
            {
                // Dropping the shell after every call means the null check above always builds a
                // fresh WshShell on the next call.
                m_s_wshShell = null;
            }

            return op_success;
        }


    }
}
