/*
 * Lists the selectable ad providers; Oppo, value 0, is the only one.
 */
namespace HyperCasual.Ads
{
    public  enum AdMediationType
    {
		Oppo = 0
    }
}
