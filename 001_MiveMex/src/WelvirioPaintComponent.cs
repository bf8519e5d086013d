/*
 * Contract for components that paint themselves onto a System.Drawing Graphics.
 */
namespace MiveMex
{
    public interface WelvirioPaintComponent
    {
        void PaintComponent(System.Drawing.Graphics graphics);
    }
}
