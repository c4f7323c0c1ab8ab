namespace AudioGame
{
    /// <summary>
    /// The main class.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            // Disposing the game when Run returns frees its graphics and content resources.
            using (Game1 game = new Game1())
            {
                game.Run();
            }
        }
    }
}
