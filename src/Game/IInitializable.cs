namespace Game
{
    public interface IInitializable
    {
        bool IsActive { get; }
        void Initialize();
    }
}
