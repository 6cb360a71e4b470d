/// <summary>
/// Enemy preset with 200 health, speed 2 and 50 damage per contact.
/// </summary>
public class SlowStrongEnemy : _EnemyBaseClass
{
    public SlowStrongEnemy()
    {
        health_init=200;
        moveSpeed=2.0f;
        damage=50;
    }
}
