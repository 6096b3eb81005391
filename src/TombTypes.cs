public enum TombTypes
{
    Man,
    Woman,
    Kid,
    Dog,
    Cat,
    None
}
