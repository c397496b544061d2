namespace NgAspCrm.Infrastructure
{
    public enum ObjectState
    {
        Unchanged,
        Added,
        Modified
    }
}
