/*
 * Holds a block size and total, used and corrupted block counts as readonly uints.
 */
namespace SafetyLog.Model.SystemStatus
{
    public struct ShTest
    {
        public readonly uint UBlockSize;
        public readonly uint UBlockCount;
        public readonly uint UBlockUsed;
        public readonly uint UBlockCorrupted;
    }
}
