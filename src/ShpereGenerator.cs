/*
 * Builds a UV sphere of the given radius into this object's MeshFilter on Awake. It places one
 * pole vertex at each end and nbLat rings of nbLong+1 vertices between them, then sets normals and
 * UVs. Triangle fans close the poles, and quad strips join the rings.
 */
using UnityEngine;

public class ShpereGenerator : MonoBehaviour {

    public float radius = 1.0f;
    public int nbLong = 24;
    public int nbLat = 16;

    // Use this for initialization
    void Awake () {
        MeshFilter filter = gameObject.GetComponent<MeshFilter>();
        Mesh mesh = filter.mesh;
        mesh.Clear();

        #region Vertices
        // One pole vertex at each end plus nbLat rings of nbLong+1 vertices each; with the
        // defaults that is 16*25+2 = 402.
        Vector3[] vertices = new Vector3[(nbLong + 1) * nbLat + 2];
        float _pi = Mathf.PI;
        float _2pi = _pi * 2f;

        vertices[0] = Vector3.up * radius;


        for ( int lat = 0; lat < nbLat; lat++ )
        {
            // Dividing by nbLat+1 keeps the rings off the poles: with 16 rings, ring 0 sits pi/17
            // from the top.
            float a1 = _pi * (float)(lat + 1) / (nbLat + 1);
            float sin1 = Mathf.Sin(a1);
            float cos1 = Mathf.Cos(a1);

            for ( int lon = 0; lon <= nbLong; lon++ )
            {
                // The last column repeats angle 0, so the seam vertex has the same position as
                // column 0 but gets u = 1 instead of 0.
                float a2 = _2pi * (float)(lon == nbLong ? 0 : lon) / nbLong;
                float sin2 = Mathf.Sin(a2);
                float cos2 = Mathf.Cos(a2);

                vertices[lon + lat * (nbLong + 1) + 1] = new Vector3( sin1 * cos2, cos1, sin1 * sin2) * radius;
            }
        }

        vertices[vertices.Length - 1] = Vector3.up * -radius;

        #endregion


        #region Normales
        Vector3[] normales = new Vector3[vertices.Length];
        for( int n = 0; n < vertices.Length; n++ )
        {
            // The sphere is centred on the origin, so each normal is just the normalised position.
            normales[n] = vertices[n].normalized;
        }
        #endregion

        #region UVs
        Vector2[] uvs = new Vector2[vertices.Length];
        uvs[0] = Vector2.up;
        uvs[uvs.Length - 1] = Vector2.zero;
        for ( int lat = 0; lat < nbLat; lat++ )
            for( int lon = 0; lon <= nbLong; lon++ )
                uvs[lon + lat * (nbLong + 1) + 1] = new Vector2((float)lon / nbLong, 1f - (float)(lat + 1) / (nbLat + 1));
        #endregion

        #region Triangles
        int nbFaces = vertices.Length;
        int nbTriangles = nbFaces * 2;
        int nbIndexes = nbTriangles * 3;
        int[] triangles = new int[nbIndexes];

        //Debut pole nord
        int i = 0;
        for ( int lon = 0; lon < nbLong; lon++ )
        {
            triangles[i++] = lon + 2;   //premier triangle
            triangles[i++] = lon + 1;
            triangles[i++] = 0;
        }


        //Parallèles
        for(int lat = 0; lat < nbLat - 1; lat++ )
        {
            for( int lon = 0; lon < nbLong; lon++ )
            {
                // Each quad between ring lat and ring lat+1 is split into two triangles using
                // next, the matching vertex one ring lower.
                int current = lon + lat * (nbLong + 1) + 1;
                int next = current + nbLong + 1;

                triangles[i++] = current;
                triangles[i++] = current + 1;
                triangles[i++] = next + 1;

                triangles[i++] = current;
                triangles[i++] = next + 1;
                triangles[i++] = next;
               
            }
        }

        // Fin pole sud
        for ( int lon = 0; lon < nbLong; lon++ )
        {
            // Walks the last ring backwards from its final vertex to fan it around the south pole.
            triangles[i++] = vertices.Length - 1;    //premier triangle
            triangles[i++] = vertices.Length - (lon + 2) - 1;
            triangles[i++] = vertices.Length - (lon + 1) - 1;
        }

        #endregion

        mesh.vertices = vertices;
        mesh.normals = normales;
        mesh.uv = uvs;
        mesh.triangles = triangles;


        mesh.RecalculateBounds();

        filter.mesh = mesh;
    }
}
