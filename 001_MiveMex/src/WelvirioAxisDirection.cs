/*
 * Axis directions: bit 8 marks vertical and bit 1 positive, as WelvirioAxisDirectionMask names
 * them; values 2 and 4 pick the position.
 */
namespace MiveMex
{
    public enum WelvirioAxisDirection
    {
        HTOP_UP = 0,
        HTOP_DOWN = 1,
        HCENTER_UP = 2,
        HCENTER_DOWN = 3,
        HBOTTOM_UP = 4,
        HBOTTOM_DOWN = 5,
        VLEFT_LEFT = 8,
        VLEFT_RIGHT = 9,
        VCENTER_LEFT = 10,
        VCENTER_RIGHT = 11,
        VRIGHT_LEFT = 12,
        VRIGHT_RIGHT = 13
    }
}
