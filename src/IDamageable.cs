public interface IDamageable
{
    void Damage(int Amount, int DamageType, bool Networked);
}
