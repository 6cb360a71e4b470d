/// <summary>
/// Enemy preset with 50 health, speed 8 and 10 damage per contact.
/// </summary>
public class FastWeakEnemy : _EnemyBaseClass
{
    FastWeakEnemy()
    {
        health_init = 50;
        moveSpeed = 8;
        damage = 10;
    }

}
