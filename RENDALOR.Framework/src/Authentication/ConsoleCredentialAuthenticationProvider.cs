/*
 * Prompts on the console for a username and a masked password, stores them in the inherited
 * credential properties, then hands off to the base credential flow to obtain the user. The
 * password reader echoes one asterisk per typed key and treats Backspace as erasing both the last
 * character and its asterisk.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using RENDALOR.Web.User;

namespace RENDALOR.Authentication
{
    public class ConsoleCredentialAuthenticationProvider : CredentialAuthenticationProvider
    {
        protected override async Task<User> AuthenticateAsync(CancellationToken cancel = new CancellationToken())
        {
            Console.WriteLine("Username: ");
            Username = Console.ReadLine();
            Console.WriteLine("Password: ");
            Password = GetPasswordInput();
            // Both properties must be set before this call, since the base class posts Username
            // and Password as they stand.
            var result = await base.AuthenticateAsync(cancel).ConfigureAwait(false);

            return result;
        }

        private static string GetPasswordInput()
        {
            string password = string.Empty;
            do
            {
                // Passing true suppresses the echo, so the real character never appears on screen.
                ConsoleKeyInfo key = Console.ReadKey(true);
                int curLeft = Console.CursorLeft;
                int curTop = Console.CursorTop;
                // Any key other than Backspace or Enter is appended, including Tab or arrow keys
                // with their KeyChar. For example, typing "ab" yields "ab" and shows "**".
                if (key.Key != ConsoleKey.Backspace && key.Key != ConsoleKey.Enter)
                {
                    Console.Write('*');
                    password += key.KeyChar;
                }
                else if (key.Key == ConsoleKey.Backspace && password.Length > 0)
                {
                    // Backspace on an empty password matches none of the branches, so nothing
                    // changes.
                    password = password.Substring(0, password.Length - 1);
                    // The cursor moves back one column, the asterisk is blanked, and the cursor
                    // moves back again so the next asterisk overwrites that spot.
                    Console.SetCursorPosition(curLeft - 1, curTop);
                    Console.Write(" ");
                    Console.SetCursorPosition(curLeft - 1, curTop);
                }
                else if (key.Key == ConsoleKey.Enter)
                {
                    // Enter ends input, and the newline moves output past the masked line.
                    Console.WriteLine();
                    break;
                }
            } while (true);
            return password;
        }
    }
}
