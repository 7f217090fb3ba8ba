/*
 * Plain data record pairing an integer id with its content string.
 */
namespace MobileClient
{
    public class BanString
    {
        public int id;
        public string content;
    }
}
