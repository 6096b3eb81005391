public static class Globals
{
    public enum Buttons
    {
        Attack
    }
    public enum Events
    {
        PlayerHurt,
        PlayerWon,
        PlaySoundEffect,
        ZombieGhostSaved,
        PlayerIsUsingGamepad
    }
    // Scale of each TombTypes value
    public static float[] Sizes = { 1f, 0.9f, 0.7f, 0.6f, 0.5f, 1f };
}
