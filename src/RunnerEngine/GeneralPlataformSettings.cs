/*
 * Process-wide static settings, both writable: a platform speed multiplier and a depth.
 */
namespace RunnerEngine {
    public static class GeneralPlataformSettings {
        public static float plataformSpeedMultiplier = 1;
        public static float depth = 100;
    }
}
