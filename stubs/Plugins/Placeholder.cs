// Plugins stand-in; see README.
