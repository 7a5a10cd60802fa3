namespace CatGame
{
#if WINDOWS || XBOX
    static class Program
    {
        static void Main(string[] args)
        {
            using (Catgame game = new Catgame())
            {
                game.Run();
            }
        }
    }
#endif
}
