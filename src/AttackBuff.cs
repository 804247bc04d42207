/// <summary>
/// Numbered from 1: Frozen 1, PoisonSion 2, VigourSion 3; zero matches no member.
/// </summary>
public enum AttackBuff
{
    Frozen = 1, PoisonSion, VigourSion
}
