/// <summary>
/// Kind of a SpecificSign marker. No member is referenced by the code yet.
/// </summary>
public enum SpecificSignType
{
}
