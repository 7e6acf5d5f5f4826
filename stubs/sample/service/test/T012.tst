T012 test protocol
