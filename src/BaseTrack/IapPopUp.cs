/*
 * Adds nothing to BasePopUp but the nested shop type enum.
 */
namespace BaseTrack
{
    public class IapPopUp : BasePopUp
    {
        public enum IapShopType { None, Full_Level }
    }
}
