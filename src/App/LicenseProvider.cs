namespace App
{
    /// <summary>
    /// Hands out the one licence object that the whole program shares.
    /// </summary>
    public static class LicenseProvider
    {
        private static readonly LicenseApp.LicenseApplication licenseApplication = new LicenseApp.LicenseApplication();

        public static LicenseApp.LicenseApplication GetLicenseApplication()
        {
            return licenseApplication;
        }
    }
}
