/*
 * The options of the Options dialog: 0 no, 1 yes, 2 ask; joinerForceEncode 1 always transcodes.
 */
public struct ConfigOptions
{
    public int showResult;
    public int deleteFiles;
    public int clearList;
    public int sortFiles;
    public int joinerForceEncode;
}
