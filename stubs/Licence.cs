// Stand-in for the licence server, which can't be had: it refuses every key.
public static class LicenceServer
{
    public static bool Register(string key) => false;
}
