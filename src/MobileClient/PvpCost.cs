/*
 * Plain data holder: a byte ID plus three short counts.
 */
namespace MobileClient
{
    public class PvpCost
    {
        public byte ID;
        
        public short con_num;
        
        public short reward_num;
        
        public short reward_fish;
    }

}
