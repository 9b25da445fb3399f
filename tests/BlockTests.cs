/*
 * The blocks as the program shows them: the block screenshot tool (scene 3) stepping through the
 * set, the icon meshes of each kind, and the inventory of the game scene.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class BlockTests
{
	/// <summary>Presses an OnGUI button of the screenshot tool n times, a frame each.</summary>
	static void Press(string label, int n = 1) {
		for (int i = 0; i < n; i++) {
			Host.Execute("gui " + label);
			Host.Execute("frames 1");
		}
	}

	static MeshFilter Shown() { return GameObject.Find("Cube").GetComponent<MeshFilter>(); }

	/// <summary>The quads of a shown icon, after checking each triangle faces out along its normals.</summary>
	static int Quads(Mesh mesh) {
		Assert.Equal(mesh.vertexCount, mesh.normals.Length);
		Assert.Equal(mesh.vertexCount, mesh.uv.Length);
		Assert.All(mesh.colors, c => Assert.Equal(Color.white, c));
		int[] t = mesh.triangles;
		for (int i = 0; i < t.Length; i += 3) {
			Vector3 a = mesh.vertices[t[i]], b = mesh.vertices[t[i + 1]], c = mesh.vertices[t[i + 2]];
			Assert.True(Vector3.Dot(Vector3.Cross(b - a, c - a), mesh.normals[t[i]]) > 0);
		}
		Assert.Equal(t.Length / 6, mesh.vertexCount / 4);
		return mesh.vertexCount / 4;
	}

	[Fact]
	public void ScreenshotToolStepsThroughTheBlocksAndSavesThePicture() {
		Sandbox.OnMainThread(dir => {
			if (File.Exists("/sdcard/Screen/78.png")) File.Delete("/sdcard/Screen/78.png");
			Host.Start(dir, false, 3);
			Host.Execute("frames 2");
			Assert.Equal(6, Quads(Shown().sharedMesh));

			// 80 is the lamp: its hand model stands in for the mesh.
			Press("+", 2);
			Assert.Null(Shown().sharedMesh);
			Assert.Equal("ManoLamp(Clone)", Shown().transform.GetChild(0).name);
			Press("-", 2);
			Assert.Equal(0, Shown().transform.childCount);
			Assert.Equal(6, Quads(Shown().sharedMesh));

			// The button is read in OnGUI; the picture is taken after the next frame's render.
			Press("screen");
			Host.Execute("frames 1");
			Texture2D picture = new Texture2D(1, 1);
			Assert.True(picture.LoadImage(File.ReadAllBytes("/sdcard/Screen/78.png")));
			Assert.Equal(400, picture.width);
		});
	}

	[Fact]
	public void IconMeshesHaveTheFacesOfTheirKind() {
		Sandbox.OnMainThread(dir => {
			Host.Start(dir, false, 3);
			Host.Execute("frames 2");
			Press("+", 10);
			Assert.Equal(12, Quads(Shown().sharedMesh));    // 88, the stone stair
			Press("-", 25);
			Assert.Equal(2, Quads(Shown().sharedMesh));     // 63, a mineral drawn as a cross
		});
	}
}
