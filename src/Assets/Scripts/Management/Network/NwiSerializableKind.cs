namespace ElmeMex.Game.BigFish2
{
    /// <summary> main codes of the SimpleStream objects (two ASCII letters, as the others: Record 'RC', Stage 'ST'...) </summary>
    public static class NwiSerializableKind
    {
        public const ushort AQUARIUM = 0x4151;      // 'AQ'
        public const ushort AQUARIUM_BOX = 0x4142;  // 'AB'
    }
}
