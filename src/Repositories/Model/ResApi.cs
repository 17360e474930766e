/*
 * The outer class only groups the nested Usuario type, whose lowercase properties hold userId, id,
 * title and body.
 */
namespace Com.Zalronex.Veldafen.BatchDesatendido.Repositories.Model
{
    public class ResApi
    {
        public class Usuario
        {
            public int userId { get; set; }
            public int id { get; set; }
            public string title { get; set; }
            public string body { get; set; }
        }


    }
}
