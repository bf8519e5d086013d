namespace MiveMex
{
    /// <summary>
    /// Represents a 3D box or a viewing volume.
    /// </summary>

    public class WelvirioCube
    {
        const int CUBE_CACHE = 2;

        public WelvirioPoint p1, p2;

        /// <summary>
        /// Resets both corners in place so that a cached cube can be reused. Returns this so the
        /// call can be chained.
        /// </summary>
        internal WelvirioCube init()
        {
            p1.init();
            p2.init();
            return(this);
        }

        public WelvirioCube()
        {
            p1 = new WelvirioPoint();
            p2 = new WelvirioPoint();
        }

        /// <summary>
        /// Deep copy: the new cube gets its own point objects, not shared ones.
        /// </summary>
        public WelvirioCube( WelvirioCube cube)
        {
            p1 = new WelvirioPoint( cube.p1 );
            p2 = new WelvirioPoint( cube.p2 );
        }

        /// <summary>
        /// Copy coordinates from one cube into another.
        /// </summary>

        public void CopyFrom( WelvirioCube cube )
        {
            p1.CopyFrom( cube.p1 );
            p2.CopyFrom( cube.p2 );
        }

        /// <summary>
        /// Returns WelvirioCube object from cache initialized to
        /// default coordinates.
        /// </summary>

        public static WelvirioCube GetFromCache()
        {
            return (WelvirioCube) WelvirioUtil.GetCacheObject( CUBE_CACHE );
        }

        public static void ReleaseToCache( WelvirioCube cube )
        {
            // Nulling the parameter does not clear the caller's reference, so the caller must stop
            // using the cube after this call.
            if( cube != null ) { WelvirioUtil.FreeCacheObject( cube, CUBE_CACHE ); cube = null; }
        }
    }
}
