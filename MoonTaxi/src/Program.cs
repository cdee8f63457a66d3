namespace Moon_Taxi
{
#if WINDOWS || XBOX
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            using (MoonTaxi game = new MoonTaxi())
            {
                game.Run();
            }
        }
    }
#endif
}
