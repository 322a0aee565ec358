namespace CommonLib
{
    /// <summary>
    /// One category of the app catalogue, as IAppItemManager.GetCategoryList returns it.
    /// </summary>
    public class GiftboxCategoryGroup
    {
    }
}
