// Stand-in for the ScifiRacing asset pack's namespace: the game only imports it, so one empty type
// keeps the namespace in existence.
namespace ScifiRacing
{
    public static class ScifiRacingNamespacePlaceholder { }
}
