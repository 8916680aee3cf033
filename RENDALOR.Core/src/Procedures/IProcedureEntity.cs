namespace RENDALOR.Procedures
{
    /// <summary>
    /// Marks the entities a procedure graph is made of: its actions and the edges between them.
    /// </summary>
    public interface IProcedureEntity
    {
    }
}
