// Stand-in for the native more-games wall: showing it prints a line.
public class MoreGamePlugin
{
    public void show(int type)
    {
        PluginManager.Print("[moregame] more games page " + type + " opened");
    }
}
