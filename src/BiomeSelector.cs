/*
 * Classifies each world column into one of twelve region types and gives it a base ground height.
 * A single shared instance holds one OpenSimplexNoise generator, and every region object is seeded
 * from the same constant, so repeated runs produce the same world. The integer-coordinate GetBiome
 * first samples three climate fields through GetClimate, then passes them to the threshold cascade
 * in the four-argument overload.
 */
using Landscape2;

class BiomeSelector{

    private const long seed = 4000;

    /// <summary>
    /// Created lazily on the first read of Instance and reused by every caller after that.
    /// </summary>
    private static BiomeSelector instance;
    private OpenSimplexNoise noise;

    private AbstractBiome Desert = new TestDesertBiome(seed);
    private AbstractBiome Meseta = new TestMesetaBiome(seed);
    private AbstractBiome Mountain = new TestMountainBiome(seed);
    private AbstractBiome PreMountain = new TestPreMountainBiome(seed);
    private AbstractBiome PreMountainDry = new TestPreMountainDryBiome(seed);
    private AbstractBiome Flatland = new TestFlatlandBiome(seed);
    private AbstractBiome Forest = new TestForestBiome(seed);
    private AbstractBiome FlatSea = new TestFlatSeaBiome(seed);
    private AbstractBiome DirtySea = new TestDirtySeaBiome(seed);
    private AbstractBiome DryCoast = new TestDryCoastBiome(seed);
    private AbstractBiome DirtyCoast = new TestDirtyCoastBiome(seed);
    private AbstractBiome DeepOcean = new TestOceanBiome(seed);

    private BiomeSelector(){
        this.noise = new OpenSimplexNoise(BiomeSelector.seed);        
    }

    public static BiomeSelector Instance{
        get{
            if(BiomeSelector.instance == null){
                BiomeSelector.instance = new BiomeSelector();
            }

            return BiomeSelector.instance;
        }
    }

    public AbstractBiome GetBiome(int x, int z, out float baseLine){

        float height, precipitation, continent;
        GetClimate(x, z, out precipitation, out height, out continent);

        return GetBiome(height, precipitation, continent, out baseLine);
    }

    /// <summary>
    /// Runs the same classification but throws away the base height, for callers that already have
    /// climate values.
    /// </summary>
    public AbstractBiome GetBiome(float height, float precipitation, float continent){

        float baseLine;
        return GetBiome(height, precipitation, continent, out baseLine);

    }

    public AbstractBiome GetBiome(float height, float precipitation, float continent, out float baseLine){

        // The base height depends only on continent. For example, continent -0.2 gives -8, and
        // continent 0.5 gives 6.
        baseLine = continent * 20 - 4;

        // Continent is checked first, so ocean, sea and coast ignore height. Each threshold is
        // checked in order, so sea covers (-0.4, -0.1] and coast covers (-0.1, 0].
        if(continent <= -0.4){
            
            return DeepOcean;
        }

        if(continent <= -0.1){
            
            if(precipitation > 0){
                return DirtySea;
            }else{
                return FlatSea;
            }
        }

        if(continent <= 0){
            
            if(precipitation > 0){
                return DirtyCoast;
            }else{
                return DryCoast;
            }
        }


        // Only land with continent above 0 reaches the height bands: below 0, then below 0.4, then
        // everything above that.
        if(height < 0.0){

            if(precipitation > 0){
                return Forest;
            }else{
                return Flatland;
            }
        }
        if(height < 0.4){

            if(precipitation > 0){
                return PreMountain;
            }else{
                return PreMountainDry;
            }
        }
            
        // Any positive precipitation picks the wet variant. At exactly 0, the dry variant is
        // picked.
        if(precipitation > 0){
            return Mountain;
        }else{
            return Meseta;
        }

    }

    public void GetClimate(int x, int z, out float precipitation, out float height, out float continent){

        // The first term uses a 240-unit scale. The second term samples nine times faster and is
        // scaled down by 15, which adds small ripples to the coastlines.
        continent = (float)(
            noise.Evaluate(x / 240f + 200, z / 240f + 200) +
            noise.Evaluate(x / (80f / 3) + 200, z / (80f / 3) + 200) / 15
        );
        height = (float) noise.Evaluate(
            (x / 80f) * 1.5,
            (z / 80f) * 1.5
        );

        // Shifting the sampling point by 100 keeps precipitation apart from height, because both
        // fields otherwise use the same 80-unit scale.
        precipitation = (float) noise.Evaluate(
            100f + x / 80f,
            100f + z / 80f
        );
    }


}
