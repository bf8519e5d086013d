/*
 * Single-method callback contract; WelvirioObjectCallback implements it to close its form.
 */
namespace MiveMex
{
    internal interface ActionListener
    {
        void actionPerformed(object e);
    }
}
