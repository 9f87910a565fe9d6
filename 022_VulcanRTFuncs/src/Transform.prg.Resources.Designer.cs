#pragma warning disable CS1591

#pragma warning disable 1591


internal class RES_Collation {
    protected System.Resources.ResourceManager rm;
    public RES_Collation() {
        this.rm = new System.Resources.ResourceManager("VulcanRT.collation", this.GetType().Assembly);
    }
    public object GetObject(string name) {
        if ((rm != null)) {
            return rm.GetObject(name);
        }
        return null;
    }
}

#pragma warning restore 1591
