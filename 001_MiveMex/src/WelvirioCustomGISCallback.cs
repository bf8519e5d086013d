/*
 * Contract for custom GIS data: one method returns a map URL string, one returns data for a
 * latitude and longitude, and one returns the object selected at pixel x, y.
 */
namespace MiveMex
{
    public interface WelvirioCustomGISCallback
    {
        string GetMapURL(WelvirioObject object_cs, int width, int height, string url, string dataset_file, string layers, double center_x, double center_y, double extent_x, double extent_y, double angle, int projection, bool stretch, int verbosity, WelvirioPoint fill_color, object reserved);
        object GetMapData(WelvirioObject object_cs, string url, string dataset_file, string layer, int verbocity, object reserved, double lat, double lon, string data_name);
        WelvirioObject GetMapSelection(WelvirioObject gis_obj, int width, int height, string url, string dataset_file, string layers, double center_x, double center_y, double extent_x, double extent_y, double angle, int projection, bool stretch, int verbocity, object reserved, int x, int y, int pick_resolution, int select_labels);
    }
}
