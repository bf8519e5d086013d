/*
 * Reference kinds numbered from one: subdrawing, container, subwindow.
 */
namespace MiveMex
{
    public enum WelvirioReferenceType
    {
        SUBDRAWING_REF = 1,
        CONTAINER_REF = 2,
        SUBWINDOW_REF = 3
    }
}
