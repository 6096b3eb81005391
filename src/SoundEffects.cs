public enum SoundEffects
{
    GhostRunAway,
    PickUpTombstone,
    SwingTombstone,
    DropTombstone,
    TombstoneLand,
    CaptureGhost,
    TakeDamage,
    ZombieGrunt,
    ZombieJump,
    RestoreLiving,
    HitZombie
}
