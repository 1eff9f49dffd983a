namespace Shells.PlugIns
{
    class BeforeCommandPlugIns
    {
    }
}
