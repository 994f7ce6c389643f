namespace Hexagon
{
    /// <summary>
    /// A goal a level registers next to its target score: a tile, a tutorial or a spirit to free.
    /// </summary>
    public interface IObjective
    {
        bool isMet();

        string getDescription();

        string getFailedMessage();

        string getSuccessMessage();
    }
}
