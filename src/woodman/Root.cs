namespace woodman
{
    /// <summary>
    /// The build's package type: the normal package shows the victory page's next button.
    /// </summary>
    public enum PackagesType
    {
        正常包
    }

    public class Root
    {
        public static Root Instance = new Root();
        public PackagesType packagesType = PackagesType.正常包;
    }
}
