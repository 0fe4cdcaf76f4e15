namespace My
{
    /// <summary>
    /// The My namespace of the VB.NET project: only the application is used.
    /// </summary>
    internal static class MyProject
    {
        private static readonly MyApplication application = new MyApplication();

        public static MyApplication Application
        {
            get
            {
                return application;
            }
        }
    }
}
