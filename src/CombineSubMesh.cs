/*
 * Builds one mesh from the listed meshes and, via the inspector context menu, assigns it to this
 * object's MeshFilter.
 */
using UnityEngine;

public class CombineSubMesh : MonoBehaviour

{
    [SerializeField]
    private Mesh[] mMeshes;
    [SerializeField]
    private string mSavePath;

    [ContextMenu("CombineSubMesh")]
    void Combine()
    {
        GetComponent<MeshFilter>().sharedMesh = CombineMesh();
    }

    Mesh CombineMesh()
    {
        //将mesh组合
        CombineInstance[] combine = new CombineInstance[mMeshes.Length];
        for (int i = 0, count = mMeshes.Length; i < count; i++)
        {
            //拷贝mesh信息
            combine[i].mesh = mMeshes[i];
        }
        Mesh mesh = new Mesh();
        // First false keeps each source mesh as its own submesh; second false ignores transform
        // matrices.
        mesh.CombineMeshes(combine, false, false);
        return mesh;
    }
}
