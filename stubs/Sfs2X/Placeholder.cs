// Sfs2X stand-in; see README.
