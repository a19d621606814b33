namespace App
{
    public sealed class MainApp: System.Windows.Application
    {
        private bool _contentLoaded;

        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")] 
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent()
        {
            if (_contentLoaded == true)
            {
                return;
            }

            this._contentLoaded = true;

            this.StartupUri = new System.Uri(StringTable.ew(-1053021665), System.UriKind.Relative);
            System.Uri resourceLocater = new System.Uri(StringTable.ew(-1053021691), System.UriKind.Relative);

            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.STAThreadAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public static void Main()
        {
            MainApp app = new MainApp();
            app.InitializeComponent();
            app.Run();
        }
    }
}
