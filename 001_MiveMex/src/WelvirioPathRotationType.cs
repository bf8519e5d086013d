/*
 * Three path rotation modes numbered from zero.
 */
namespace MiveMex
{
    public enum WelvirioPathRotationType
    {
        DONT_ROTATE_PATH = 0,
        ROTATE_PATH = 1,
        ROTATE_DONT_MOVE_PATH = 2
    }
}
