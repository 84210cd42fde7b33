using CoreSystem;

namespace DataSet
{
    /// <summary>
    /// Provider of the extras lists, read from Resources "dataset/LDExtraDataSet{mode}":
    /// 0 = picture gallery, 3 = music-room tracks, others = recollection scenes.
    /// </summary>
    public class ExtraSceneDatas
    {
        public LDExtraDataSet GetData(int mode)
        {
            LDExtraDataSet data = AssetLoad.ReadDataSet<LDExtraDataSet>("dataset/LDExtraDataSet" + mode);
            return data ?? new LDExtraDataSet();
        }
    }
}
