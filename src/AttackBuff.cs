public enum AttackBuff
{
    None = 0, Frozen = 1, PoisonSion = 2, VigourSion = 3
}
