// Stand-in for the licence library. It always refuses: nothing is registered, there is no trial,
// no days are left and no key file is ever accepted.
using System;

namespace LicenseApp
{
    public class LicenseApplication
    {
        public bool startup() { return false; }
        public bool startupregistered() { return false; }
        public bool startuptrial() { return false; }
        public string getregisteredname() { return string.Empty; }
        public string getregisteredemail() { return string.Empty; }
        public string getorderid() { return string.Empty; }
        public string getorderdate() { return string.Empty; }
        public int DaysLeft() { return 0; }

        public void installkey(string file)
        {
            throw new InvalidOperationException("No licence key is accepted: " + file);
        }
    }
}
